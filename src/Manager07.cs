/*
 * Drives this stage's chain of puzzles. Touches on named 3D objects (Gimmic) and dialogue tags
 * (TapBtnAction) start coroutines that swap sprites, play sounds, and grant or consume items, and
 * these often enable the collider for the next step. The chain runs from breaking rocks with the
 * item_pickel_01 item, through melting, hammering, quenching and filing metal, to a chip. The chip
 * enables the dial lock (St07_Input_01) and then the keypad (St07_Input_02), whose events call
 * back into the InputClear and InputFaild methods here. Fields such as get_metal, hammer_cnt,
 * input_cnt and clear_flg carry progress between calls, and BackBtnAction reads them to advance
 * the character or start the ending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ステージ別管理クラス
public class Manager07 : GameManager
{
	// 初期値変更用
	private UI_Fade top_fade;
	private UI_Fade bottom_fade;

	// キャラ配置関連
	public Sc00_CharaSet sc00_chara;
	public GameObject sc00_up_chara;

	// オブジェクト用ゲームオブジェクト
	public GameObject[] sc00_chara_obj;
	/// <summary>
	/// The rock, break, crack and spark arrays below are indexed in parallel by the rock number
	/// passed to BreakRock.
	/// </summary>
	public GameObject[] st07_rock_dummy;
	public GameObject[] st07_rock;
	public GameObject[] st07_rock_break;
	public GameObject[] st07_crack_01;
	public GameObject[] st07_crack_02;
	public TweenAlpha[] st07_spark;
	public GameObject[] st07_set_metal;
	public GameObject[] st07_tool;
	public SpriteRenderer[] st07_melt_metal;
	public GameObject[] st07_hammer;
	public TweenAlpha st07_hammer_spark;
	public GameObject st07_anvil;
	public GameObject st06_up_metal_02;
	public GameObject st07_set_chip;
	public TweenPosition mask_line;
	public GameObject st07_line_02;
	public GameObject sc00_up_ship;
	public GameObject[] st07_text;
	public TweenAlpha[] st07_input_line;
	public GameObject sc00_cover;
	public GameObject st07_light;
	public TweenPosition mask_ship;
	/// <summary>
	/// Counts anvil strikes; HammerMetal brightens the metal at 0, 1 and 2 and hands off to
	/// WaterMetal on the third.
	/// </summary>
	int hammer_cnt;

	public GameObject st07_metal;
	public GameObject st07_rasp;
	public GameObject st07_manual;

	public GameObject[] st07_parts_open;
	public GameObject[] st07_furnace_open;

	// 入力装置関連
	public St07_Input_01 st07_input_01;
	public GameObject st07_input_obj_01;
	IEnumerator invoke_check;

	public St07_Input_02 st07_input_02;
	public GameObject st07_input_obj_02;
	public GameObject[] st07_lamp_02;
	public GameObject[] st07_input_btns_02;
	public GameObject st07_input_clear;
	/// <summary>
	/// Number of keypad digits pressed so far, used to light st07_lamp_02 in order; FaildEvent02
	/// sets it back to 0.
	/// </summary>
	int input_cnt;
	/// <summary>
	/// 0 before the metal is taken, 1 once GetMetal runs, and 2 after the next back press has moved
	/// the character from object 0 to object 1.
	/// </summary>
	int get_metal;

	// インスタンス作成直後の処理
	protected override void Awake()
	{
		// 親クラスの起動処理
		base.Awake();

		// フェードのスクリプトを取得する
		top_fade = ui.tool.top.obj.GetComponent<UI_Fade>();
		bottom_fade = ui.tool.bottom.obj.GetComponent<UI_Fade>();

		// 初期値を設定しておく
		top_fade.Init(0.0f);
		// Initialised here in Awake, before Start activates these bars and fades them in.
		bottom_fade.Init(0.0f);
	}

	// 最初にだけ処理する列挙型
	protected override IEnumerator Start()
	{
		// 親クラスの起動処理
		yield return StartCoroutine(base.Start());

		// アイテムを入手済みにする
		ItemGet("item_pickel_01", false);

		// BGMと環境音を再生する
		AudioController.PlayMusic("stage");
		AudioController.Play("bgs_cave2");

		// ステージ説明を呼び出す
		yield return StartCoroutine(ui.top_fade.FadeOut(2.0f, 1.0f));
		// The bars are activated only after the screen fade finishes. The top FadeIn is not
		// awaited while the bottom one is, so both play together and Start resumes when the bottom
		// one ends.
		ui.tool.top.obj.SetActive(true);
		ui.tool.bottom.obj.SetActive(true);
		StartCoroutine(top_fade.FadeIn(1.0f, 0.0f));
		yield return StartCoroutine(bottom_fade.FadeIn(1.0f, 0.0f));

		// 広告システムのバナーを表示する
		AdsBanner(true);
		ScreenActive(true);
		UpscreenShow("TextUp", "upscreen");
		// intro_flg stays 0 until the first back press, which then makes the character touchable
		// (see BackBtnAction).
		TextShow("Intro", 0);
	}

	// 常時呼び出し処理
	protected override void StageUpdate()
	{
		// 親クラスの更新処理
		base.StageUpdate();
	}

	// オブジェクトをタッチしたときの処理
	protected override void Gimmic(Transform obj3d = null, Transform obj2d = null)
	{
		// 親クラスの移動処理
		base.Gimmic(obj3d, obj2d);

		// タッチされた対象を判定して保存する
		string get_name_3d = string.Empty;
		string get_name_2d = string.Empty;
		// Each case matches a GameObject name exactly, so renaming an object in the scene leaves
		// its touch with only the base handling.
		if (obj3d != null)
		{
			get_name_3d = obj3d.name;
			switch (get_name_3d)
			{
				case "St07_Parts_Open":
					St07_Parts_Open(false, true);
					break;
				case "St07_Parts_Close":
					TextClose();
					St07_Parts_Open(true, true);
					break;

				case "St07_Furnace_Open":
					St07_Furnace_Open(false, true);
					break;
				case "St07_Furnace_Close":
					TextClose();
					St07_Furnace_Open(true, true);
					break;

				// A touch on an object named Open gets nothing beyond the base handling.
				case "Open":
					break;

				// The argument selects the rock: 0 for Sc07_Rock_Top, 1 for Sc07_Up_Rock_02.
				case "Sc07_Rock_Top":
					UsePickel(0);
					break;

				case "Sc07_Up_Rock_02":
					UsePickel(1);
					break;

				case "St07_Metal":
					GetMetal();
					break;

				case "St07_Rasp":
					GetRasp();
					break;

				case "St07_Set_Metal_01":
					UseMetal();
					break;

				// Each touch starts one strike; HammerMetal counts them through hammer_cnt.
				case "Sc03_Up_Anvil":
					StartCoroutine(HammerMetal());
					break;

				// UseRasp and UseMetal02 both end in ShaveMetal, so the filing can be started from
				// either object.
				case "Up_Metal_02":
					UseRasp();
					break;

				case "Up_Rasp_01":
					UseMetal02();
					break;

				case "St07_Set_Chip":
					UseMetal03();
					break;

				case "St07_Manual":
					GetManual();
					break;

				case "St07_Input_01":
					TextClose();
					break;

				case "St07_Input_02":
					TextClose();
					break;


				// The character's line follows story progress, read from which of sc00_chara_obj
				// 0, 1 or 2 is active and, for 2, whether sc00_cover still shows; the first
				// matching branch wins.
				case "Sc00_Chara":
					if (sc00_chara_obj[0].activeSelf)
					{
						FaceChange(SelectCharacter.Girl, "0N00");
						TextShow("Stage", 0);
					}
					else if (sc00_chara_obj[1].activeSelf)
					{
						FaceChange(SelectCharacter.Girl, "0N02");
						TextShow("Stage", 26);
					}
					else if (sc00_chara_obj[2].activeSelf && sc00_cover.activeSelf)
					{
						FaceChange(SelectCharacter.Girl, "0N00");
						TextShow("Stage", 28);
					}
					else if (sc00_chara_obj[2].activeSelf && !sc00_cover.activeSelf)
					{
						FaceChange(SelectCharacter.Girl, "0N00");
						TextShow("Stage", 30);
					}
					break;

				default:
					break;
			}
		}
		// No 2D object has an action here; the switch only records the name.
		if (obj2d != null)
		{
			get_name_2d = obj2d.name;
			switch (get_name_2d)
			{
				default:
					break;	
			}
		}
	}

	// テキストを操作した時の処理
	public override void TapBtnAction()
	{
		// 親クラスのテキスト遷移処理
		base.TapBtnAction();

		// テキストを再生する
		if (ui.text.text_gimmic.Contains("ff_"))
		{
			// Takes the four characters after a leading "ff_", so "ff_0N02" gives "0N02". Since
			// Contains matches the prefix anywhere, the tag must start with it and be at least
			// seven characters long.
			string face = ui.text.text_gimmic.Substring(3, 4);
			FaceChange(SelectCharacter.Girl, face);
		}
		// A face tag still falls through to this switch, where only the listed tags start events.
		switch (ui.text.text_gimmic)
		{
			case "get_parts":
				GetParts();
				break;

			case "text_01":
				st07_text[0].SetActive(true);
				break;

			case "text_02":
				StartCoroutine(ManualShow());
				break;

			case "text_03":
				// The dialogue replaces manual text 0 with text 1.
				st07_text[0].SetActive(false);
				st07_text[1].SetActive(true);
				break;

			case "text_04":
				StartCoroutine(ManualTransration());
				break;

			case "event_01":
				StartCoroutine(MoveShip());
				break;

			default:
				break;
		}
	}

	// もどるボタンをタッチしたときの処理
	public override void BackBtnAction()
	{
		// 親クラスのもどる処理
		base.BackBtnAction();

		// While intro_flg is 0, the first back press marks the intro done and enables the
		// character's collider. After ClearEvent01 has set clear_flg, a back press starts
		// MoveEnding instead.
		if (intro_flg == 0)
		{
			intro_flg = 1;
			sc00_up_chara.GetComponent<Collider>().enabled = true;
		}
		else if (clear_flg == 1)
		{
			StartCoroutine(MoveEnding());
		}

		// Index 0 of each panel pair is active when the panel is in its open state; closing here
		// plays no sound.
		if (st07_parts_open[0].activeSelf)
		{
			St07_Parts_Open(false, false);
		}
		if (st07_furnace_open[0].activeSelf)
		{
			St07_Furnace_Open(false, false);
		}

		// Runs once after the metal pickup, because get_metal 2 never matches again.
		if (get_metal == 1)
		{
			get_metal = 2;
			sc00_chara_obj[0].SetActive(false);
			sc00_chara_obj[1].SetActive(true);
		}

		// Every back press resets the face to the default code.
		FaceChange(SelectCharacter.Girl, "0N0N");
	}

	// 移動できる場所を判定する
	public override void LocationEvent(int screen_num)
	{ 
		// 親クラスの移動処理
		base.LocationEvent(screen_num);

		switch (screen_num)
		{
			default:
				break;
		}
	}

	public void GetMetal()
	{
		// Marks the pickup for BackBtnAction before the item text is shown.
		get_metal = 1;
		st07_metal.SetActive(false);
		ItemGet("item_metal_01", true);
		UpscreenClose();
		UpscreenShow("item_metal_01", "item");
		TextShow("Item_01", 0);
	}

	public void GetRasp()
	{
		st07_rasp.SetActive(false);
		ItemGet("item_rasp_01", true);
		UpscreenClose();
		UpscreenShow("item_rasp_01", "item");
		TextShow("Item", 0);
	}

	public void GetMetal02()
	{
		ItemGet("item_metal_02", true);
		UpscreenClose();
		UpscreenShow("item_metal_02", "item");
		TextShow("Item", 2);
	}

	public void GetMetal03()
	{
		ItemGet("item_metal_03", true);
		UpscreenClose();
		UpscreenShow("item_metal_03", "item");
		TextShow("Item_02", 0);
	}

	/// <summary>
	/// Reached from the "get_parts" dialogue tag rather than a touch, and changes the current
	/// upscreen instead of closing it.
	/// </summary>
	public void GetParts()
	{
		ItemGet("item_parts_02", true);
		UpscreenChange("item_parts_02", "upscreen");
	}

	public void GetManual()
	{
		st07_manual.SetActive(false);
		ItemGet("item_manual_01", true);
		UpscreenClose();
		UpscreenShow("Sc00_Ship", "soundoff");
		UpscreenShow("item_manual_01", "item");
		TextShow("Item_03", 0);
	}

	public void UsePickel(int num)
	{
		// item.item_state holds the names of the items the player has; without the item, stage
		// text 6 is shown and the rock stays as it is.
		if (item.item_state.Contains("item_pickel_01"))
		{
			StartCoroutine(BreakRock(num));
		}
		else
		{
			TextShow("Stage", 6);
		}
	}

	public void UseMetal()
	{
		if (item.item_state.Contains("item_metal_01"))
		{
			// The metal is consumed before the melting coroutine starts.
			ItemUse("item_metal_01");
			StartCoroutine(MeltMetal());
		}
		else
		{
			TextShow("Stage", 8);
		}
	}

	public void UseRasp()
	{
		if (item.item_state.Contains("item_rasp_01"))
		{
			ItemUse("item_rasp_01");
			ItemUse("item_metal_02");
			StartCoroutine(ShaveMetal());
		}
		else
		{
			TextShow("Stage", 12);
		}
	}

	public void UseMetal02()
	{
		// Unlike UseRasp, this path shows item_metal_02 on the upscreen first, and does nothing at
		// all when the item is not held.
		if (item.item_state.Contains("item_metal_02"))
		{
			UpscreenClose();
			UpscreenShow("item_metal_02", "upscreen");
			ItemUse("item_rasp_01");
			ItemUse("item_metal_02");
			StartCoroutine(ShaveMetal());
		}
	}

	public void UseMetal03()
	{
		if (item.item_state.Contains("item_metal_03"))
		{
			ItemUse("item_metal_03");
			StartCoroutine(StartUpParts());
		}
	}

	/// <summary>
	/// Called by the dial buttons; num goes straight to ToggleInput, where 100 checks, 101 resets,
	/// and any other value picks a dial.
	/// </summary>
	public void InputAction01(int num)
	{
		AudioController.Play("input_04");
		st07_input_01.ToggleInput(num);
	}

	public void InputClear01()
	{
		// Clears both button limiters, then plays the unlock sequence.
		btn.top_limiter = false;
		btn.bottom_limiter = false;
		StartCoroutine(OpenLockTenkey());
	}

	public void InputFaild01()
	{
		// After a wrong combination only the limiters are cleared; the dials keep their values.
		btn.top_limiter = false;
		btn.bottom_limiter = false;
	}

	IEnumerator CheckInvoke()
	{
		yield return new WaitForSeconds(0.5f);
		st07_input_01.ToggleCheck();
	}

	public void InputAction02(int num)
	{
		// Each keypad handler runs as a coroutine so that the button flash can wait.
		StartCoroutine(InputEvent02(num));
	}
	public void InputClear02()
	{
		StartCoroutine(ClearEvent01());
	}

	public void InputFaild02()
	{
		StartCoroutine(FaildEvent02());
	}

	public void InputCheck02()
	{
		StartCoroutine(CheckEvent02());
	}

	IEnumerator InputEvent02(int num)
	{
		AudioController.Play("input_04");
		// All keypad colliders are off during the 0.1 s flash, so a second press cannot overlap
		// it; they are turned back on before the lamp logic runs.
		for (int i = 0; i < st07_input_btns_02.Length; i++)
		{
			st07_input_btns_02[i].GetComponent<Collider>().enabled = false;
		}
		st07_input_btns_02[num].GetComponent<SpriteRenderer>().enabled = false;
		yield return new WaitForSeconds(0.1f);
		st07_input_btns_02[num].GetComponent<SpriteRenderer>().enabled = true;
		for (int i = 0; i < st07_input_btns_02.Length; i++)
		{
			st07_input_btns_02[i].GetComponent<Collider>().enabled = true;
		}

		// Lamps light in press order. Presses one and two light lamps 0 and 1, and the third
		// lights lamp 2 and disables every button except the last in the array. Only that button
		// stays usable until FaildEvent02 re-enables the rest.
		if (input_cnt == 2)
		{
			st07_lamp_02[2].SetActive(true);
			for (int i = 0; i < st07_input_btns_02.Length - 1; i++)
			{
				st07_input_btns_02[i].GetComponent<Collider>().enabled = false;
			}
			input_cnt++;
		}
		else
		{
			st07_lamp_02[input_cnt].SetActive(true);
			input_cnt++;
		}
		// The digit reaches St07_Input_02 only after the flash delay.
		st07_input_02.TenkeyInput(num);
	}

	IEnumerator CheckEvent02()
	{
		AudioController.Play("input_04");
		// Button 9 flashes like the digit buttons, and TenkeyCheck runs after the flash.
		st07_input_btns_02[9].GetComponent<Collider>().enabled = false;
		st07_input_btns_02[9].GetComponent<SpriteRenderer>().enabled = false;
		yield return new WaitForSeconds(0.1f);
		st07_input_btns_02[9].GetComponent<SpriteRenderer>().enabled = true;
		st07_input_btns_02[9].GetComponent<Collider>().enabled = true;
		st07_input_02.TenkeyCheck();
	}

	IEnumerator FaildEvent02()
	{
		// Input is locked for one second after a wrong code. The buttons, lamps, lamp counter and
		// the keypad's own entry are then reset together so they stay in step.
		EventMode(true);
		yield return new WaitForSeconds(1.0f);
		EventMode(false);
		for (int i = 0; i < st07_input_btns_02.Length - 1; i++)
		{
			st07_input_btns_02[i].GetComponent<Collider>().enabled = true;
		}
		for (int i = 0; i < st07_lamp_02.Length; i++)
		{
			st07_lamp_02[i].SetActive(false);
		}
		input_cnt = 0;
		st07_input_02.TenkeyReset();
		TextShow("Common_01", 4);
	}

	// 顔の表情を変える処理
	public void FaceChange(SelectCharacter chara, string face_num = "0N0N")
	{
		switch (chara)
		{
			case SelectCharacter.Girl:
				sc00_chara.FaceChange(face_num);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Index 0 is active exactly when open is true and index 1 exactly when it is false, so only
	/// one of the two ever shows.
	/// </summary>
	public void St07_Parts_Open(bool open, bool sound = true)
	{
		if (sound)
		{
			AudioController.Play("open_04");
		}
		st07_parts_open[0].SetActive(open);
		st07_parts_open[1].SetActive(!open);
	}

	public void St07_Furnace_Open(bool open, bool sound = true)
	{
		if (sound)
		{
			AudioController.Play("open_05");
		}
		st07_furnace_open[0].SetActive(open);
		st07_furnace_open[1].SetActive(!open);
	}

	IEnumerator BreakRock(int num)
	{
		TextClose();
		EventMode(true);
		// The spark replays from the start on every hit.
		st07_spark[num].GetComponent<TweenAlpha>().ResetToBeginning();
		st07_spark[num].GetComponent<TweenAlpha>().PlayForward();
		// The crack stages are checked from the last one back: the first hit shows crack_01, the
		// second crack_02, and the third breaks the rock. Breaking rock 0 also hides dummy sprite
		// 0 and makes st07_metal touchable; breaking rock 1 shows dummy 1.
		if (st07_crack_02[num].activeSelf)
		{
			AudioController.Play("pickel_02");
			st07_rock[num].SetActive(false);
			st07_rock_break[num].SetActive(true);
			if (num == 0)
			{
				st07_rock_dummy[0].GetComponent<SpriteRenderer>().enabled = false;
				st07_metal.GetComponent<Collider>().enabled = true;
				yield return new WaitForSeconds(1.0f);
				EventMode(false);
				TextShow("Stage", 2);
			}
			else if (num == 1)
			{
				st07_rock_dummy[1].SetActive(true);
				yield return new WaitForSeconds(1.0f);
				EventMode(false);
				TextShow("Stage", 4);
			}
		}
		else if (!st07_crack_01[num].activeSelf)
		{
			AudioController.Play("pickel_01");
			st07_crack_01[num].SetActive(true);
			yield return new WaitForSeconds(1.0f);
			EventMode(false);
		}
		else if (st07_crack_01[num].activeSelf)
		{
			AudioController.Play("pickel_01");
			st07_crack_02[num].SetActive(true);
			yield return new WaitForSeconds(1.0f);
			EventMode(false);
		}
	}

	IEnumerator MeltMetal()
	{
		EventMode(true);
		// The furnace metal's collider is turned off so it cannot be used twice; both alpha tweens
		// then run for 3 s before the view switches to the anvil.
		st07_set_metal[0].GetComponent<SpriteRenderer>().enabled = true;
		st07_set_metal[0].GetComponent<Collider>().enabled = false;
		yield return new WaitForSeconds(1.0f);
		AudioController.Play("fire_01");
		st07_set_metal[0].GetComponent<TweenAlpha>().PlayForward();
		st07_set_metal[1].GetComponent<TweenAlpha>().PlayForward();
		yield return new WaitForSeconds(3.0f);
		UpscreenClose();
		UpscreenShow("Sc03_Anvil", "upscreen");
		EventMode(true);
		AudioController.Play("metal_put");
		st07_set_metal[0].SetActive(false);
		st07_set_metal[1].SetActive(false);
		st07_tool[0].SetActive(true);
		st07_hammer[0].SetActive(true);
		EventMode(false);
		TextShow("Stage", 10);
		// The anvil becomes touchable for hammering. The action tool and item buttons are hidden
		// until the third strike, which restores the item buttons, while WaterMetal restores the
		// action tool.
		st07_anvil.GetComponent<Collider>().enabled = true;
		ui.tool.action.obj.SetActive(false);
		item.ItemBtnActive(false);
	}

	IEnumerator HammerMetal()
	{
		TextClose();
		EventMode(true);
		st07_hammer[0].SetActive(false);
		st07_hammer[1].SetActive(true);
		st07_hammer_spark.GetComponent<TweenAlpha>().ResetToBeginning();
		st07_hammer_spark.GetComponent<TweenAlpha>().PlayForward();
		AudioController.Play("hammer_03");

		// hammer_cnt 0, 1 and 2 set the metal's alpha to 0.3, 0.6 and 1.0. Only the third strike
		// leaves input locked and starts WaterMetal instead of ending the event mode itself.
		switch (hammer_cnt)
		{
			case 0:
				st07_melt_metal[1].color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
				yield return new WaitForSeconds(0.5f);
				st07_hammer[0].SetActive(true);
				st07_hammer[1].SetActive(false);
				yield return new WaitForSeconds(0.5f);
				EventMode(false);
				break;

			case 1:
				st07_melt_metal[1].color = new Color(1.0f, 1.0f, 1.0f, 0.6f);
				yield return new WaitForSeconds(0.5f);
				st07_hammer[0].SetActive(true);
				st07_hammer[1].SetActive(false);
				yield return new WaitForSeconds(0.5f);
				EventMode(false);
				break;

			case 2:
				st07_melt_metal[1].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				yield return new WaitForSeconds(0.5f);
				st07_hammer[0].SetActive(true);
				st07_hammer[1].SetActive(false);
				yield return new WaitForSeconds(1.5f);
				StartCoroutine(WaterMetal());
				item.ItemBtnActive(true);
				break;
		}
		hammer_cnt++;
	}

	IEnumerator WaterMetal()
	{
		UpscreenClose();
		UpscreenShow("Sc03_Bucket", "upscreen");
		EventMode(true);
		yield return new WaitForSeconds(0.5f);
		st07_tool[0].SetActive(false);
		st07_hammer[0].SetActive(false);
		// The anvil collider is turned off here so no further strikes can start.
		st07_anvil.GetComponent<Collider>().enabled = false;
		AudioController.Play("steam_01");
		st07_tool[1].GetComponent<TweenAlpha>().PlayForward();
		yield return new WaitForSeconds(4.0f);
		EventMode(false);
		ui.tool.action.obj.SetActive(true);
		// The 4 s steam tween ends in the grant of item_metal_02.
		GetMetal02();
	}

	IEnumerator ShaveMetal()
	{
		EventMode(true);
		AudioController.Play("rub_01");
		// The filed object's collider is turned off first, so the 2 s shaving cannot restart.
		st06_up_metal_02.GetComponent<Collider>().enabled = false;
		st06_up_metal_02.GetComponent<TweenAlpha>().PlayForward();
		yield return new WaitForSeconds(2.0f);
		EventMode(false);
		GetMetal03();
	}

	IEnumerator StartUpParts()
	{
		// Locks the parts panel and the chip slot, shows the chip, closes the panel and plays the
		// line mask. At the end the ship becomes untouchable while the manual and the dial lock
		// object are enabled.
		st07_parts_open[1].GetComponent<Collider>().enabled = false;
		st07_set_chip.GetComponent<SpriteRenderer>().enabled = true;
		st07_set_chip.GetComponent<Collider>().enabled = false;
		EventMode(true);
		AudioController.Play("set_02");
		yield return new WaitForSeconds(0.5f);
		St07_Parts_Open(false, true);
		yield return new WaitForSeconds(1.0f);
		mask_line.PlayForward();
		yield return new WaitForSeconds(3.5f);
		st07_line_02.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		EventMode(false);
		TextShow("Event_01", 0);
		sc00_up_ship.GetComponent<Collider>().enabled = false;
		st07_manual.GetComponent<Collider>().enabled = true;
		st07_input_obj_01.SetActive(true);
	}

	IEnumerator OpenLockTenkey()
	{
		EventMode(true);
		yield return new WaitForSeconds(0.5f);
		AudioController.Play("conect_01");
		// The two connection tweens play one after the other before the view switches to the ship.
		st07_input_line[0].PlayForward();
		yield return new WaitForSeconds(1.0f);
		st07_input_line[1].PlayForward();
		yield return new WaitForSeconds(2.0f);
		EventMode(false);
		UpscreenClose();
		UpscreenShow("Sc00_Ship", "upscreen");
		EventMode(true);
		yield return new WaitForSeconds(0.5f);
		AudioController.Play("sign_01");
		st07_light.GetComponent<TweenAlpha>().PlayForward();
		yield return new WaitForSeconds(2.0f);
		EventMode(false);
		TextShow("Stage", 16);
		AudioController.Play("open");
		// Hiding sc00_cover changes the character's line in Gimmic, and the keypad becomes
		// available at the same moment.
		sc00_cover.SetActive(false);
		st07_input_obj_02.SetActive(true);
		st07_input_line[1].gameObject.SetActive(false);
	}

	IEnumerator MoveShip()
	{
		UpscreenClose();
		// Moves the character from object 1 to object 2. Off screen 0, LocationFade moves there
		// first; on screen 0, input is locked for one second instead.
		sc00_chara_obj[1].SetActive(false);
		sc00_chara_obj[2].SetActive(true);
		if (screen.now_screen == 0)
		{
			UpscreenShow("Sc00_Ship", "upscreen");
			EventMode(true);
			yield return new WaitForSeconds(1.0f);
			EventMode(false);
		}
		else
		{
			yield return StartCoroutine(LocationFade(0, 0.6f, true));
			UpscreenShow("Sc00_Ship", "upscreen");
		}
		TextShow("Event_01", 10);
	}

	IEnumerator ManualShow()
	{
		// Reached from the "text_02" tag: after a one-second lock it continues Item_03 at index 5
		// and swaps manual text 0 for 1.
		EventMode(true);
		AudioController.Play("sign_02");
		yield return new WaitForSeconds(1.0f);
		EventMode(false);
		TextShow("Item_03", 5);
		st07_text[0].SetActive(false);
		st07_text[1].SetActive(true);
	}

	IEnumerator ManualTransration()
	{
		// Reached from "text_04": the same pattern, continuing at index 8 and adding manual text
		// 2.
		EventMode(true);
		AudioController.Play("sign_02");
		yield return new WaitForSeconds(1.0f);
		EventMode(false);
		TextShow("Item_03", 8);
		st07_text[2].SetActive(true);
	}

	IEnumerator ClearEvent01()
	{
		// clear_flg is set first so that the next back press goes to MoveEnding. Both bars are
		// locked and faded out together while the clear object and the ship tween play.
		clear_flg = 1;
		TextClose();
		btn.top_limiter = true;
		btn.bottom_limiter = true;
		ScreenActive(false);
		StartCoroutine(top_fade.FadeOut(1.5f, 1.0f));
		yield return StartCoroutine(bottom_fade.FadeOut(1.5f, 1.0f));
		EventMode(true);
		AudioController.Play("sign_02");
		st07_input_clear.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		UpscreenClose();
		UpscreenShow("Sc00_Ship", "upscreen");
		EventMode(true);
		AudioController.Play("ship_02");
		mask_ship.PlayForward();
		yield return new WaitForSeconds(5.5f);
		EventMode(false);
		// After 5.5 s only the bottom bar is faded back almost at once and unlocked; the top bar
		// stays locked.
		yield return StartCoroutine(bottom_fade.FadeIn(0.01f, 0.0f));
		btn.bottom_limiter = false;
		UpscreenClose();
		// The character sprite switches to frame 1 for the clear scene.
		sc00_up_chara.GetComponent<SpriteController>().ChangeNum(1);
		FaceChange(SelectCharacter.Girl, "3112");
		UpscreenShow("Sc00_Chara", "upscreen");
		TextShow("Clear", 0);
	}

	IEnumerator MoveEnding()
	{
		UpscreenClose();
		ScreenActive(false);
		ui.tool.bottom.obj.SetActive(false);
		btn.top_limiter = true;
		btn.bottom_limiter = true;
		ScreenActive(false);
		// The top banner is hidden unless the stored use_terminal preference equals "ios_tablet";
		// both bottom banners are hidden in every case.
		if (PlayerPrefs.GetString("use_terminal", string.Empty) != "ios_tablet")
		{
			AdManager.Instance.BannerHide("上段バナー");
		}
		AdManager.Instance.BannerHide("下段バナー");
		AdManager.Instance.BannerHide("下段バナーUP");
		// The clear data is sent in a coroutine that is not awaited, and the stage is saved before
		// the audio stops and the scene moves to Ending.
		StartCoroutine(ui.clear.ServerSend());
		ui.clear.StageSave();
		ads_limiter = true;
		AudioController.StopCategory("BGS", 2);
		AudioController.StopMusic(2);
		yield return StartCoroutine(SceneMove("Ending", ui.top_fade.FadeIn(2.0f, 0.0f)));
	}
}
