/*
 * Runs one puzzle stage by routing taps on scene objects, by name, to item pickups, item uses and
 * a two-part clear sequence. Get methods hide the tapped object, add the item and show its popup.
 * Use methods check item.item_state and start a coroutine that plays sounds and tweens, wraps its
 * waits in EventMode(true) and EventMode(false), and then enables the collider of the next object
 * in the chain. TapBtnAction reacts to text-box tags, BackBtnAction to text closes and
 * LocationEvent to screen changes; together they move clear_flg from 1 to 2 to 3 and set event_flg
 * once. At Start, stone_num picks which of the three rocks hides the stone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//**----------------
// スクリーン05のゲームマネージャー
//*----------------
public class Manager05 : GameManager
{
	/// <summary>
	/// Fade components taken from the top and bottom tool panels in Awake; Start fades them in and
	/// ClearEvent01 fades them out.
	/// </summary>
	UI_Fade			top_fade;
	UI_Fade			bottom_fade;

	[Header("位置（Sc00）")]
	public Sc00_CharaSet	sc00_chara;						//キャラ（女の子）
	
	[Header("オブジェクト（sc03_Up）")]
	public GameObject	sc03_up_chara;						//キャラ（女の子）

	[Header("オブジェクト（Sc05_Hole）")]
	public GameObject	sc05_hole;							//穴
	
	[Header("オブジェクト（St05_Trolley）")]
	public GameObject[]	st05_trolley;						//トロッコ
	
	[Header("オブジェクト（St05_Door）")]
	public GameObject[]	st05_door;							//ドア
	
	[Header("オブジェクト（St05_Chain）")]
	public GameObject[]	st05_chain;							//鎖


	/// <summary>
	/// This array and the rock, break, crack and spark arrays below are all indexed by the rock
	/// number 0 to 2 that BreakRock receives, so each needs at least three entries in the same
	/// order.
	/// </summary>
	[Header("オブジェクト（St05_Rock）")]
	public GameObject[]	st05_rock_dummy;					//岩（ダミー）

	[Header("オブジェクト（St05_Rock）")]
	public GameObject[]	st05_rock;							//岩

	[Header("オブジェクト（St05_Rock_Break）")]
	public GameObject[]	st05_rock_break;					//岩（破壊）

	[Header("オブジェクト（St05_Crack_01）")]
	public GameObject[]	st05_crack_01;						//ひび

	[Header("オブジェクト（St05_Crack_02）")]
	public GameObject[]	st05_crack_02;						//ひび

	[Header("アニメーション（St05_Spark）")]
	public TweenAlpha[]		st05_spark;						//火花

	[Header("位置（ClearEvent）")]
	public GameObject		st05_noise;						//ノイズ

	/// <summary>
	/// Indexed 0 to 2 by BarrierAnime and ClearEvent02, so three entries are needed.
	/// </summary>
	[Header("オブジェクト（St05_Barrier）")]
	public SpriteRenderer[] st05_barrier;					//バリア（UPスクリーンのみ）

	//**********
	private int				event_flg = 0;					//イベントのフラグ
	/// <summary>
	/// Stays -1 until Start picks 0, 1 or 2; BreakRock compares the broken rock against it.
	/// </summary>
	private int				stone_num = -1;					//宝石の番号
	/// <summary>
	/// Set to 1 by GetStone; Gimmic checks it first to choose the girl's reply.
	/// </summary>
	private int				get_stone = 0;					//宝石の取得判定
	/// <summary>
	/// Holds the BarrierAnime iterator so ClearEvent02 can stop its endless loop.
	/// </summary>
	private IEnumerator		barrier_anime;					//バリアのアニメーション
	
	[Header("位置（ItemGet）")]
	public GameObject		st05_scoop;						//アイテム（アイテム01）
	public GameObject		st05_wheel;						//アイテム（アイテム02）
	/// <summary>
	/// GetKey hides both copies; MoveTrolley enables the collider of entry 1 only.
	/// </summary>
	public GameObject[]		st05_key;						//アイテム（アイテム03）
	/// <summary>
	/// Entries 0 to 2 and 3 to 5 are paired copies, so at least six entries are needed.
	/// </summary>
	public GameObject[]		st05_stone;						//アイテム（アイテム11）

	[Header("オブジェクト（St05_Input）")]
	public GameObject		st05_input_obj;					//テンキー（親）
	public St07_Input_02	st05_input;						//テンキー（UIのみ）
	/// <summary>
	/// InputEvent indexes this with the pressed number, and CheckEvent treats entry 3 as the check
	/// key.
	/// </summary>
	public GameObject[]		st05_input_btns;				//ボタン







	//**********
	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();

		//**********
		top_fade = ui.tool.top.obj.GetComponent<UI_Fade>();
		bottom_fade = ui.tool.bottom.obj.GetComponent<UI_Fade>();

		// Both fades start at 0 here, before Start fades them in with the panels active.
		top_fade.Init(0f);
		bottom_fade.Init(0f);
	}
	//*----------
	protected override IEnumerator Start()
	{
		//**********
		yield return StartCoroutine(base.Start());

		AudioController.PlayMusic("stage");
		AudioController.Play("bgs_river");
		// Waits for the full-screen fade before the tool panels are switched on.
		yield return StartCoroutine(ui.top_fade.FadeOut(2f, 1f));

		ui.tool.top.obj.SetActive(true);
		ui.tool.bottom.obj.SetActive(true);

		// Both fades run for 1 second, but only the bottom one is awaited, so the two end
		// together.
		StartCoroutine(top_fade.FadeIn(1f, 0f));
		yield return StartCoroutine(bottom_fade.FadeIn(1f, 0f));


		//**********
		AdsBanner(true);
		ScreenActive(true);

		UpscreenShow("TextUp", "upscreen");
		TextShow("Intro_01");
		
		//**********
		stone_num = UnityEngine.Random.Range(0, 3);
		st05_stone[stone_num].SetActive(true);
		st05_stone[stone_num + 3].SetActive(true);
	}
	//*----------
	protected override void StageUpdate() { base.StageUpdate(); }
	
	protected override void Gimmic(Transform obj3d = null, Transform obj2d = null)
	{
		base.Gimmic(obj3d, obj2d);

		// A missing object leaves its name empty, so no case below matches it.
		string	obj3d_name	= string.Empty;
		string	obj2d_name	= string.Empty;
		if (obj3d != null) { obj3d_name = obj3d.name; }
		if (obj2d != null) { obj2d_name = obj2d.name; }
        
        switch (obj3d_name)
        {
			//**********
			case "Move": break;
			case "Open": break;
			case "St05_Scoop":			GetScoop();							break;
			case "Sc05_Hole":			UseScoop();							break;
			case "St05_Wheel":			GetWheel();							break;
			case "St05_Trolley":		TextShow("Stage", 6);				break;
			case "St05_Up_Trolley":		UseWheel();							break;
			case "St05_Key":			GetKey();							break;
			case "St05_Lock":			UseKey();							break;
			case "St05_Rock_01":		UsePickel(0);						break;
			case "St05_Rock_02":		UsePickel(1);						break;
			case "St05_Rock_03":		UsePickel(2);						break;
			case "St05_Stone":			GetStone();							break;
			case "St05_Trader":			UseStone();							break;
			case "Sc04_Chain":			TextClose();						break;
			case "Sc04_Window":			TextClose();						break;
			case "St05_Chain":			TextClose();						break;
			case "Sc06_Move":			UsePickel2();						break;
			case "St05_Input":			TextClose();						break;
			
			case "Sc00_Chara":			if (get_stone == 1)	{ FaceChange(SelectCharacter.Girl, "0N02"); TextShow("Stage", 28); }
										else if(event_flg == 1)	{ FaceChange(SelectCharacter.Girl, "0N00"); TextShow("Stage", 26); }
										else					{ FaceChange(SelectCharacter.Girl, "0N00"); TextShow("Stage", 0); }	break;
		}

        switch (obj2d_name)
        {
            case "2d":		break;
        }
    }
    
    //**********
    public override void TapBtnAction()
	{
		base.TapBtnAction();
		
		// A tag such as "ff_0N02" gives the face "0N02" from the four characters after index 3;
		// the tag needs at least seven characters.
		if (ui.text.text_gimmic.Contains("ff_"))
		{
			string				face_num	= ui.text.text_gimmic.Substring(3, 4);
			FaceChange(SelectCharacter.Girl, face_num);
		}

		switch (ui.text.text_gimmic)
		{
			case "up_parts":		UpscreenChange("St05_Parts", "upscreen");				break;
			case "talk":			UpscreenChange("Sc00_Chara", "upscreen");				break;
			// Closes the popup, fades the music over 1.5 seconds and starts LocationFade toward
			// location 0.
			case "clear_01":		UpscreenClose(); AudioController.StopMusic(1.5f); StartCoroutine(LocationFade(0, 0.8f, true));	break;
			case "clear_02":		StartCoroutine(ClearEvent02());							break;
		}
	}
	//*----------
	public override void BackBtnAction()
	{
		base.BackBtnAction();
		
		//**********
		if (intro_flg == 0)
		{
			intro_flg = 1;
			sc03_up_chara.GetComponent<Collider>().enabled = true;
			sc03_up_chara.GetComponent<SpriteController>().ChangeNum(1);
		}
		else if (clear_flg == 2)
		{
			clear_flg = 3;
			StartCoroutine(StageClear());
		}

		// Every close resets the girl to the default face of FaceChange.
		FaceChange(SelectCharacter.Girl);
	}
	//*----------
	public override void LocationEvent(int screen_num)
	{
		base.LocationEvent(screen_num);
		
		switch (screen_num)
		{
			case 0:
				// Only runs once ClearEvent01 has set clear_flg to 1; setting it to 2 lets the
				// next BackBtnAction end the stage.
				if (clear_flg == 1)
				{
					clear_flg = 2;
					UpscreenShow("Chara_00", "upscreen");
					FaceChange(SelectCharacter.Girl, "0N00");
					TextShow("Clear", 10);
				}
				break;
			
			case 5:
				// event_flg keeps this intro from showing again on later visits to screen 5.
				if (event_flg == 0)
				{
					event_flg = 1;
					UpscreenShow("TextUp", "upscreen");
					TextShow("Event_01");
				}
				break;
			
			default: break;
		}
	}







	//**********
	public void GetScoop()
	{
		// Each Get method follows the same order: hide the scene object, add the item, replace the
		// popup with the item view, then show its text.
		st05_scoop.SetActive(false);

		ItemGet("item_scoop_01");
		UpscreenClose();
		UpscreenShow("item_scoop_01", "item");
		TextShow("Item");		
	}
	//*----------
	public void GetWheel()
	{
		st05_wheel.SetActive(false);

		ItemGet("item_wheel_01");
		UpscreenClose();
		UpscreenShow("item_wheel_01", "item");
		TextShow("Item", 2);
	}
	//*----------
	public void GetKey()
	{
		st05_key[0].SetActive(false);
		st05_key[1].SetActive(false);

		ItemGet("item_key_01");
		UpscreenClose();
		UpscreenShow("item_key_01", "item");
		TextShow("Item", 4);
	}
	//*----------
	public void GetPickel()
	{
		// Called only at the end of OpenLockChain.
		st05_chain[0].SetActive(false);
		
		ItemGet("item_pickel_01");
		UpscreenClose();
		UpscreenShow("Sc04_Room", "soundoff");
		UpscreenShow("item_pickel_01", "item");
		TextShow("Item", 6);
	}
	//*----------
	public void GetStone()
	{
		// Hides every copy of the stone, not only the one chosen by stone_num.
		for (int i = 0;  i < st05_stone.Length; i++) { st05_stone[i].SetActive(false); }

		get_stone = 1;
		ItemGet("item_stone_01");
		UpscreenClose();
		UpscreenShow("item_stone_01", "item");
		TextShow("Item", 8);
	}







	//**********
	public void UseScoop()
	{
		// ItemUse consumes the scoop before the dig starts.
		if (item.item_state.Contains("item_scoop_01")) { ItemUse("item_scoop_01"); StartCoroutine(DigHole()); }
		else { TextShow("Common_02", 20); }
	}
	//*----------
	public void UseWheel()
	{
		if (item.item_state.Contains("item_wheel_01")) { ItemUse("item_wheel_01"); StartCoroutine(MoveTrolley()); }
		else { TextShow("Stage", 8); }
	}
	//*----------
	public void UseKey()
	{
		if (item.item_state.Contains("item_key_01")) { ItemUse("item_key_01"); StartCoroutine(OpenLockDoor()); }
		else { TextShow("Common_01", 0); }
	}
	//*----------
	public void UsePickel(int num)
	{
		// The pickel is not consumed, so the same rock can be hit again and other rocks can be hit
		// later.
		if (item.item_state.Contains("item_pickel_01")) { StartCoroutine(BreakRock(num)); }
		else { TextShow("Stage", 10); }
	}
	//*----------
	public void UseStone()
	{
		// The stone is not consumed either; ClearEvent01 starts the clear sequence.
		if (item.item_state.Contains("item_stone_01")) { StartCoroutine(ClearEvent01()); }
		else
		{
			UpscreenShow("TextUp", "upscreen");
			TextShow("Stage", 14);
		}
	}
	//*----------
	public void UsePickel2()
	{
		// Without the pickel, this tap does nothing.
		if (item.item_state.Contains("item_pickel_01")) { TextShow("Stage", 2); }
	}
	//*----------
	public void InputAction01(int num)
	{
		// Public entry points that start the keypad coroutines.
		StartCoroutine(InputEvent(num));
	}
	//*----------
	public void InputClear01()
	{
		StartCoroutine(OpenLockChain());
	}
	//*----------
	public void InputFaild01()
	{
		StartCoroutine(FaildEvent());
	}
	//*----------
	public void InputCheck01()
	{
		StartCoroutine(CheckEvent());
	}







	//**********
	IEnumerator InputEvent(int num)
	{
		AudioController.Play("input_01");

		// All key colliders stay off during the 0.1 second blink of the pressed key, so no second
		// press can land before TenkeyInput runs.
		for (int i = 0; i < st05_input_btns.Length; i++) { st05_input_btns[i].GetComponent<Collider>().enabled = false; }
		st05_input_btns[num].GetComponent<SpriteRenderer>().enabled = false;

		yield return new WaitForSeconds(0.1f);
		st05_input_btns[num].GetComponent<SpriteRenderer>().enabled = true;
		
		for (int i = 0; i < st05_input_btns.Length; i++) { st05_input_btns[i].GetComponent<Collider>().enabled = true; }

		st05_input.TenkeyInput(num);
	}
	//*----------
	IEnumerator CheckEvent()
	{
		AudioController.Play("input_01");

		// Only the check key is locked and blinked here.
		st05_input_btns[3].GetComponent<Collider>().enabled = false;
		st05_input_btns[3].GetComponent<SpriteRenderer>().enabled = false;

		yield return new WaitForSeconds(0.1f);
		st05_input_btns[3].GetComponent<SpriteRenderer>().enabled = true;
		st05_input_btns[3].GetComponent<Collider>().enabled = true;
		
		st05_input.TenkeyCheck();
	}
	//*----------
	IEnumerator FaildEvent()
	{
		// Blocks input for 1 second, then clears the entered digits and shows the failure text.
		EventMode(true);
		yield return new WaitForSeconds(1f);

		EventMode(false);
		st05_input.TenkeyReset();
		TextShow("Common_01", 4);
	}







	//**********
	public void FaceChange(SelectCharacter chara, string face_num = "0N0N")
	{
		// Only the girl is handled; any other character is ignored.
		switch (chara)
		{
			case SelectCharacter.Girl:
				sc00_chara.FaceChange(face_num);
				break;
		}
	}







	//**********
	IEnumerator DigHole()
	{
		EventMode(true);

		AudioController.Play("shovel_01");
		// The hole and the wheel fade in together, but the wheel's collider is enabled only after
		// the 2 second wait, so it cannot be taken while digging.
		sc05_hole.GetComponent<TweenAlpha>().PlayForward();
		
		//**********
		st05_wheel.GetComponent<TweenAlpha>().PlayForward();

		yield return new WaitForSeconds(2f);
		EventMode(false);
		TextShow("Stage", 4);
		
		//**********
		st05_wheel.GetComponent<Collider>().enabled = true;
	}
	//*----------
	IEnumerator MoveTrolley()
	{
		EventMode(true);

		AudioController.Play("unlock_02");
		yield return new WaitForSeconds(2f);
		
		AudioController.Play("set_02");
		UpscreenChange("Sc06_Trolley", "upscreen");
		// Swaps the idle trolley for the moving copy, then tweens the copy away and enables the
		// second key once it has moved.
		st05_trolley[0].SetActive(false);
		st05_trolley[1].SetActive(true);
		
		yield return new WaitForSeconds(1f);
		UpscreenClose();
		EventMode(true);
		
		//**********
		st05_trolley[1].GetComponent<TweenPosition>().PlayForward();
		yield return new WaitForSeconds(0.5f);
		
		AudioController.Play("trolley_01");
		yield return new WaitForSeconds(3f);
		EventMode(false);
		
		//**********
		st05_key[1].GetComponent<Collider>().enabled = true;
	}
	//*----------
	IEnumerator OpenLockDoor()
	{
		EventMode(true);
		
		AudioController.Play("unlock_01");
		yield return new WaitForSeconds(1f);
		EventMode(false);
		
		UpscreenClose();
		UpscreenShow("Sc04_Room", "upscreen");
		TextShow("Common_01", 2);
		
		// Swaps the closed door for the open one.
		st05_door[0].SetActive(false);
		st05_door[1].SetActive(true);
	}
	//*----------
	IEnumerator OpenLockChain()
	{
		EventMode(true);
		yield return new WaitForSeconds(1f);
		
		AudioController.Play("unlock_02");
		UpscreenChange("Sc04_Room", "upscreen"); EventMode(true);
		// Hides the keypad, fades out both chains, and after 2 seconds hands over the pickel.
		st05_input_obj.SetActive(false);
		
		//**********
		st05_chain[0].GetComponent<TweenAlpha>().PlayForward();
		st05_chain[1].GetComponent<TweenAlpha>().PlayForward();

		yield return new WaitForSeconds(2f);
		EventMode(false);
		GetPickel();
	}
	//*----------
	IEnumerator BreakRock(int num)
	{
		TextClose();
		EventMode(true);
		
		//**********
		st05_spark[num].GetComponent<TweenAlpha>().ResetToBeginning();
		st05_spark[num].GetComponent<TweenAlpha>().PlayForward();
		
		//**********
		if (st05_crack_02[num].activeSelf)
		{
			AudioController.Play("pickel_02");
			st05_rock_dummy[num].SetActive(false);
			st05_rock[num].SetActive(false);
			st05_rock_break[num].SetActive(true);
			
			//**********
			if (num == stone_num)
			{
				for (int i = 0; i < 3; i++) { st05_stone[i].GetComponent<Collider>().enabled = true; }
				yield return new WaitForSeconds(1f);

				EventMode(false);
				TextShow("Stage", 12);
			}
			else { yield return new WaitForSeconds(1f); EventMode(false); }
		}
		else if (!st05_crack_01[num].activeSelf)
		{
			AudioController.Play("pickel_01");
			st05_crack_01[num].SetActive(true);

			yield return new WaitForSeconds(1f);
			EventMode(false);
		}
		else if (st05_crack_01[num].activeSelf)
		{
			AudioController.Play("pickel_01");
			st05_crack_02[num].SetActive(true);

			yield return new WaitForSeconds(1f);
			EventMode(false);
		}
	}







	//**********
	IEnumerator ClearEvent01()
	{
		//**********
		clear_flg = 1; btn.top_limiter = true; btn.bottom_limiter = true;

		//**********
		ScreenActive(false);
		
		// Both panels fade out over 1.5 seconds; only the bottom fade is awaited.
		StartCoroutine(top_fade.FadeOut(1.5f, 1f));
		yield return StartCoroutine(bottom_fade.FadeOut(1.5f, 1f));
		
		//**********
		EventMode(true);
		UpscreenClose();
		UpscreenShow("item_stone_01", "upscreen");
		EventMode(false);
		
		//**********
		yield return StartCoroutine(bottom_fade.FadeIn(0.01f, 0f));
		// Only the bottom limiter is lifted; the top stays limited during the clear text.
		btn.bottom_limiter = false;
		TextShow("Clear", 0);

		//**********
		sc03_up_chara.GetComponent<SpriteController>().ChangeNum(0);
	}
	//*----------
	IEnumerator ClearEvent02()
	{
		EventMode(true);
		yield return new WaitForSeconds(1f);
		
		//**********
		AudioController.Play("noise_01");
		// The noise object flashes for 0.2 seconds.
		st05_noise.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		
		//**********
		st05_noise.SetActive(false);
		yield return new WaitForSeconds(0.9f);
		
		//**********
		AudioController.Play("ship_01");
		// Keeping the iterator is what lets the loop be stopped later.
		barrier_anime = BarrierAnime();
		StartCoroutine(barrier_anime);

		//**********
		st05_barrier[0].GetComponent<TweenAlpha>().PlayForward();
		st05_barrier[1].GetComponent<TweenAlpha>().PlayForward();
		st05_barrier[2].GetComponent<TweenAlpha>().PlayForward();
		yield return new WaitForSeconds(2f);
		
		//**********
		screen.sc00_ship.GetComponent<TweenAlpha>().PlayForward();
		// After 2 seconds the barrier fades back out while the ship fades in.
		st05_barrier[0].GetComponent<TweenAlpha>().PlayReverse();
		st05_barrier[1].GetComponent<TweenAlpha>().PlayReverse();
		st05_barrier[2].GetComponent<TweenAlpha>().PlayReverse();
		yield return new WaitForSeconds(3f);
		
		//**********
		if (barrier_anime != null) { StopCoroutine(barrier_anime); }
		// Clearing the field lets the null check above skip a second stop.
		barrier_anime = null;

		//**********
		AudioController.Play("ending");
		EventMode(false);
		UpscreenShow("TextUp", "upscreen");
		TextShow("Clear", 20);
	}
	//*----------
	IEnumerator BarrierAnime()
	{
		// Shows one barrier sprite at a time for 0.05 seconds each, a 0.15 second cycle, and loops
		// until ClearEvent02 stops it.
		while (true)
		{
			st05_barrier[0].enabled = true;
			yield return new WaitForSeconds(0.05f);

			st05_barrier[0].enabled = false;
			st05_barrier[1].enabled = true;
			yield return new WaitForSeconds(0.05f);
			
			st05_barrier[1].enabled = false;
			st05_barrier[2].enabled = true;
			yield return new WaitForSeconds(0.05f);
			
			st05_barrier[2].enabled = false;
		}
	}
}
