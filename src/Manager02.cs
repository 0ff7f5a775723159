/*
 * Runs one stage on top of GameManager: it restores saved items, fades the tool bars in, and sends
 * taps on 3D objects, matched by object name in Gimmic, to item pickup and item use methods. Items
 * are upgraded in chains: a knife becomes a second knife, knife plus wood gives a cut wood piece
 * for the handle, a hammer plus a nail gives a better hammer, and that hammer repairs the arm,
 * which knocks down fruit. Coroutines play each timed event between EventMode(true) and
 * EventMode(false). Two finished foods counted in get_cnt let UseItems start ClearEvent. A
 * following back press then moves clear_flg on and runs StageClear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Manager02 : GameManager
{
	/// <summary>
	/// Fade components on the top and bottom tool bars, fetched in Awake; Start fades them in, and
	/// ClearEvent fades them out and brings only the bottom one back.
	/// </summary>
	UI_Fade top_fade, bottom_fade;

	public Sc00_CharaSet sc00_chara;
	
	public GameObject[] faceset_01;
	public GameObject[] handset_01;

	public GameObject sc00_up_chara; //コウモリ
	public GameObject st02_arrow; //導線

	public GameObject st02_hint;//メモ

	public GameObject[] sc01_handle;//ブックハンドル
	public GameObject[] st02_wire; //線
	
	public GameObject sc01_shelflock; //ロック
	public GameObject[] st02_set_handle; //ハンドル
	public GameObject sc01_set_handle;
	public GameObject[] st02_eat_food;
	/// <summary>
	/// Counts finished foods: GetFruits2 and GetBLT each add one, and UseItems starts the clear at
	/// 2. It is not stored in PlayerPrefs, so it is zero after every load.
	/// </summary>
	int get_cnt;
	public GameObject[] st02_knife;
	public GameObject st02_basket;
	public GameObject st02_wood;
	public GameObject st02_nail;
	public GameObject st02_items;
	public GameObject[] st02_magichand;

	public GameObject[] st02_fruits;
	public GameObject st02_blt;

	public GameObject[] st02_basket_open;

	public GameObject st02_input_obj;
	public St02_Input st02_input;
	public GameObject[] st02_input_btns;

	static Dictionary<string, int>
		ps = new Dictionary<string, int>()
		{
			{ "sc00_pic01", 0 },
			{ "sc00_pic02", 0 },
			{ "sc00_pic03", 0 },
			{ "sc00_pic04", 0 },
			{ "sc00_up01", 0 },
			{ "sc00_up02", 0 },
			{ "sc00_up03", 0 },
			{ "sc00_zoom01", 0 },
			{ "sc00_zoom02", 0 },
			{ "sc00_zoom03", 0 },
			{ "sc05_up_drawing", 0 },
			{ "sc00_chara", 1 },
			{ "sc00_girl", 1 },
			{ "sc04_up_fairy01", 2 },
		};


	protected override void Awake()
	{
		// The fades are fetched and initialised here so they are ready before Start's fade-in
		// coroutines use them.
		base.Awake();

		top_fade = ui.tool.top.obj.GetComponent<UI_Fade>();
		bottom_fade = ui.tool.bottom.obj.GetComponent<UI_Fade>();

		top_fade.Init();
		bottom_fade.Init();
	}

	/// <summary>
	/// Waits for the base start, restores saved items, starts audio, then fades ui.top_fade out
	/// before showing the bars. Only after both bars finish fading in does it enable ads and the
	/// screen and show the intro text.
	/// </summary>
	protected override IEnumerator Start()
	{
		// 待機
		yield return StartCoroutine(BaseStart());
    
        // The "get" flags are written by GetKnife and GetMagicHand, and by GetKnife2 for the
        // second knife. Restoring re-adds the item and hides both scene copies so they can't be
        // picked up twice. The later step that consumes each item clears its flag again.
        if(PlayerPrefs.GetString("item_knife",string.Empty) == "get"){
            ItemGet("item_knife_01",false);
            st02_knife[0].SetActive(false);
            st02_knife[1].SetActive(false);
        }

        if(PlayerPrefs.GetString("item_knife2",string.Empty) == "get"){
            ItemGet("item_knife_02",false);
            st02_knife[0].SetActive(false);
            st02_knife[1].SetActive(false);
        }

        if(PlayerPrefs.GetString("item_arm",string.Empty) == "get"){
            ItemGet("item_arm_01",false);
            st02_magichand[0].SetActive(false);
            st02_magichand[1].SetActive(false);
        }

		AudioController.PlayMusic("stage");
		AudioController.Play("bgs_forest");

		yield return StartCoroutine(ui.top_fade.FadeOut(2f));
		ui.tool.top.obj.SetActive(true);
		ui.tool.bottom.obj.SetActive(true);
		// The top fade runs in parallel while the coroutine waits only on the bottom one; both
		// last one second.
		StartCoroutine(top_fade.FadeIn(1f));
		yield return StartCoroutine(bottom_fade.FadeIn(1f));

		AdsBanner(true);
		ScreenActive(true);
		UpscreenShow("Sc00_Chara","upscreen");
		TextShow("Intro_01");
	}

	/// <summary>
	/// Wraps base.Start in a plain method so the iterator Start can run it as a coroutine without
	/// base access inside an iterator.
	/// </summary>
	IEnumerator BaseStart()
	{
		return base.Start();
	}

	protected override void StageUpdate()
	{
		// フレーム単位の処理
		base.StageUpdate();
	}

	/// <summary>
	/// Dispatch is by exact GameObject name, so renaming a scene object silently routes its taps to
	/// the empty default. Several names share a handler, for example St02_Handle and Up_Wood_01
	/// both reach UseKnife.
	/// </summary>
	protected override void Gimmic(Transform obj3d = null, Transform obj2d = null)
	{
        base.Gimmic(obj3d,obj2d);
		// 迷路内のギミック

		string str3d = "";
		string str2d = "";

		if (obj3d != null)
		{
			str3d = obj3d.name;

			switch (str3d)
			{
				case "St02_Basket_Open":
					St02_Basket_Open(false,true);
					break;

				case "St02_Basket_Close":
					TextClose();
					St02_Basket_Open(true,true);
					break;

				case "Sc00_Up_Chara":
					UseItems();
					break;

                case "St02_Hint":
                    TextClose();
                    break;

				case "St02_Knife":
					GetKnife();
					break;

				case "St02_KnifeCase":
					GetKnife2();
					break;

				case "St02_Basket":
					GetBasket();
					break;

				case "St02_Wood":
					GetWood();
					break;

				// Up_Wood_01 goes to UseKnife and Up_Knife_02 goes to UseWood. Each checks the
				// other item in item_state, so either combination reaches CutWood.
				case "Up_Wood_01":
					UseKnife();
					break;

				case "Up_Knife_02":
					UseWood();
					break;

				case "St02_Handle":
					UseKnife();
					break;

				case "Sc01_ShelfLock":
					TextShow("Common_02",4);
					break;

				case "St02_Set_Handle_01":
					UseWood02();
					break;

				case "St02_Penchi_Hammer":
					GetItems();
					break;

				case "St02_Wire":
					UsePenchi();
					break;

				case "St02_Nail":
					GetNail();
					break;

				case "St02_MagicHand":
					GetMagicHand();
					break;

				case "Up_Arm_01":
                    UseHammer();
					break;

                case "St02_Fruits_01":
                    UseMagicHand();
                    break;

				case "St02_Fruits_02":
					GetFruits();
					break;

				case "St02_BLT":
					GetBLT();
					break;

				case "Sc02_Up_Fall":
					UseFruits();
					break;

				case "St02_Input":
					TextClose();
					break;

				default:
					break;
			}
		}

		// No 2D object names are handled yet, so 2D taps only reach base.Gimmic.
		if (obj2d != null)
		{
			str2d = obj2d.name;

			switch (str2d)
			{
				default:
					break;
			}
		}
	}

	public override void TapBtnAction()
	{
		base.TapBtnAction();
		// The face code is taken as the four characters starting at index 3, so the marker must
		// open the string: "ff_100N" gives "100N". A text_gimmic shorter than seven characters
		// would throw.
		if (ui.text.text_gimmic.Contains("ff_"))
		{
			string face_num = ui.text.text_gimmic.Substring(3, 4);

			FaceChange(SelectCharacter.Girl, face_num);
		}
		switch (ui.text.text_gimmic)
		{
			case "intro_01":
				StartCoroutine(IntroEvent01());
				break;

			case "intro_02":
				StartCoroutine(IntroEvent02());
				break;

			default:
				break;
		}
	}

	public override void BackBtnAction()
	{
		base.BackBtnAction();
		// intro_flg goes from 0 to 1 on the first back press, enabling the character and hint
		// colliders, and LocationEvent moves it to 2. clear_flg 1 is set by ClearEvent; the next
		// back press moves it to 2 so StageClear starts once.
		if (intro_flg == 0)
		{
			intro_flg = 1;
			st02_arrow.SetActive(true);
			sc00_up_chara.GetComponent<Collider>().enabled = true;
            st02_hint.GetComponent<Collider>().enabled = true;
		}
		else if (clear_flg == 1)
		{
			clear_flg = 2;
			StartCoroutine(StageClear());
		}

		FaceChange(SelectCharacter.Girl, "0N0N");

		// Every back press resets the face and hides all arm poses, undoing poses set by UseItems
		// or ClearEvent.
		for (int i = 0; i < sc00_chara.arm.Count; i++)
		{
			sc00_chara.arm[i].SetActive(false);
		}

		// Closes the basket without sound if its open sprite is still showing.
		if(st02_basket_open[0].activeSelf){
			St02_Basket_Open(false,false);
		}
	}

	public override void LocationEvent(int screen_num)
	{
		base.LocationEvent(screen_num);
		// Screen 2 hides the guide arrow, but only during the intro_flg 1 phase.
		if (screen_num == 2)
		{
			if (intro_flg == 1)
			{
				intro_flg = 2;
				st02_arrow.SetActive(false);
			}
		}
	}

	//ナイフ入手
	public void GetKnife(){
		// Saves the pickup so Start can restore knife_01 after a reload.
		PlayerPrefs.SetString("item_knife","get");
		st02_knife[0].SetActive(false);
		st02_knife[1].SetActive(false);
		ItemGet("item_knife_01");
		
		UpscreenClose();
		UpscreenShow("item_knife_01","item");

		TextShow("Item",0);
	}

	public void GetKnife2(){
		// Clears item_knife so a reload restores only knife_02, which replaces knife_01 in the
		// inventory.
		PlayerPrefs.SetString("item_knife",string.Empty);
		PlayerPrefs.SetString("item_knife2","get");
		ItemUse("item_knife_01");
		ItemGet("item_knife_02");

		UpscreenClose();
		UpscreenShow("item_knife_02","item");

		TextShow("Item",2);
	}

	public void GetBasket(){
		st02_basket.SetActive(false);
		ItemGet("item_basket_01");
		
		UpscreenClose();
		UpscreenShow("item_basket_01","item");

		TextShow("Item",4);
	}

	public void GetWood(){
		st02_wood.SetActive(false);
		ItemGet("item_wood_01");
		
		UpscreenClose();
		UpscreenShow("item_wood_01","item");

		TextShow("Item",6);
	}

	/// <summary>
	/// Called from CutWood after its animation; it consumes knife_02 and wood_01 and yields wood_02
	/// for UseWood02.
	/// </summary>
	public void GetWood2(){
		ItemUse("item_knife_02");
		ItemUse("item_wood_01");
		ItemGet("item_wood_02");
		
		UpscreenClose();
		UpscreenShow("item_wood_02","item");

		TextShow("Item",8);
	}

	public void GetItems(){
		st02_items.SetActive(false);
		// One pickup gives both the hammer and the pliers; the single upscreen shows the
		// St02_Items picture for both.
		ItemGet("item_hammer_01",false);
		ItemGet("item_penchi_01");
		
		UpscreenClose();
		UpscreenShow("St02_Items","item");

		TextShow("Item",10);
	}

	public void GetNail(){
		// Upgrades hammer_01 to hammer_02, which UseHammer needs.
		st02_nail.SetActive(false);
		ItemUse("item_hammer_01");
		ItemGet("item_hammer_02");
		
		UpscreenClose();
		UpscreenShow("item_hammer_02","item");

		TextShow("Item",12);
	}

	public void GetMagicHand(){
		PlayerPrefs.SetString("item_arm","get");
		st02_magichand[0].SetActive(false);
		st02_magichand[1].SetActive(false);
		ItemGet("item_arm_01");
		
		UpscreenClose();
		UpscreenShow("item_arm_01","item");

		TextShow("Item",14);
	}

	public void GetMagicHand2(){
		// Reached through RepairMagicHand. It clears item_arm because arm_01 is consumed here, so
		// a reload does not restore it.
		PlayerPrefs.SetString("item_arm",string.Empty);
		ItemUse("item_hammer_02");
		ItemUse("item_arm_01");
		ItemGet("item_arm_02");
		
		UpscreenClose();
		UpscreenShow("item_arm_02","item");

		TextShow("Item",16);
	}

	public void GetFruits(){
		st02_fruits[0].SetActive(false);
		st02_fruits[1].SetActive(false);
		ItemGet("item_fruits_01");
		
		UpscreenClose();
		UpscreenShow("item_fruits_01","item");

		TextShow("Item",18);
	}

	public void GetFruits2(){
		// First of the two foods; reached only from UseFruits when item_fruits_01 is in
		// item_state.
		get_cnt++;
		ItemUse("item_fruits_01");
		ItemGet("item_fruits_02");

		UpscreenClose();
		UpscreenShow("item_fruits_02","item");

		TextShow("Item",20);
	}

	public void GetBLT(){
		// Second food: swaps basket_01 for blt_01 and adds one to get_cnt.
		get_cnt++;
		PlayerPrefs.SetString("item_basket",string.Empty);
		st02_blt.SetActive(false);
		ItemUse("item_basket_01");
		ItemGet("item_blt_01");
		
		UpscreenClose();
		UpscreenShow("item_blt_01","item");

		TextShow("Item",22);
	}

	//使用イベント
	/*ハンドルを折る*/
	public void UseKnife(){
		// knife_01 only shows a hint text. knife_02 cuts only while wood_01 is held, which
		// UseKnife checks with ItemHaving rather than item_state.
		if(item.item_state.Contains("item_knife_01")){
			TextShow("Stage",2);
		}else if(item.item_state.Contains("item_knife_02") && item.ItemHaving("item_wood_01")){
			StartCoroutine(CutWood());
		}
	}

	public void UseWood(){
		if(item.item_state.Contains("item_wood_01")){
			StartCoroutine(CutWood());
		}
	}

	public void UseWood02(){
		// wood_02 is consumed before HandleSet starts, so a second tap during the animation falls
		// to the hint text.
		if(item.item_state.Contains("item_wood_02")){
			ItemUse("item_wood_02");
			StartCoroutine(HandleSet());
		}else{
			TextShow("Common_02",4);
		}
	}

	/*ロック板を切る*/
	public void UsePenchi(){
		if(item.item_state.Contains("item_penchi_01")){
			// The pliers are consumed before the cut animation, so a second tap only shows the
			// hint.
			ItemUse("item_penchi_01");
			StartCoroutine(CutWire());
		}else{
			TextShow("Common_02",2);
		}
	}

	/*魔法の手を直す*/
	public void UseHammer(){
		if(item.item_state.Contains("item_hammer_02")){
			StartCoroutine(RepairMagicHand());
		}else{
			TextShow("Stage",8);
		}
	}

	//果物を取る
	public void UseFruits(){
		if(item.item_state.Contains("item_fruits_01")){
            GetFruits2();
		}
	}

	public void UseMagicHand(){
		// arm_02 is consumed up front; without it the hint text is shown on the TextUp upscreen.
		if(item.item_state.Contains("item_arm_02")){
			ItemUse("item_arm_02");
			StartCoroutine(FallFruits());
		}else{
			UpscreenShow("TextUp","upscreen");
			TextShow("Stage",10);
		}
	}

	/*******************************************************************************************************/
	public void UseItems(){
		// With get_cnt 2 and either food in item_state, both foods are consumed and the clear
		// starts. With get_cnt 1, it shows that more food is needed (Stage 14). Holding fruits_01
		// gives Stage 16. Otherwise the character pose and Stage 0 text are shown.
		if(get_cnt == 2){
			if(item.item_state.Contains("item_fruits_02") || item.item_state.Contains("item_blt_01")){
				ItemUse("item_fruits_02");
				ItemUse("item_blt_01");
				StartCoroutine(ClearEvent());
				return;
			}
		}
		if(get_cnt == 1){
			if(item.item_state.Contains("item_fruits_02") || item.item_state.Contains("item_blt_01")){
				TextShow("Stage",14);
				return;
			}
		}
		if(item.ItemHaving("item_fruits_01")){
			if(item.item_state.Contains("item_fruits_01") || item.item_state.Contains("item_blt_01")){
				TextShow("Stage",16);
				return;
			}
		}

		FaceChange(SelectCharacter.Girl, "000N");
		sc00_chara.arm[2].SetActive(true);
		TextShow("Stage",0);
	}

	/// <summary>
	/// These public wrappers only start coroutines, so they can be hooked up as plain void or int
	/// callbacks.
	/// </summary>
	public void InputAction01(int num){
		StartCoroutine(InputEvent(num));
	}

	public void InputClear01(){
		StartCoroutine(OpenLockBasket());
	}

	public void InputFaild01(){
		StartCoroutine(FaildEvent());
	}

	public void InputCheck01(){
		StartCoroutine(CheckEvent());
	}

	/// <summary>
	/// Disables every button collider during the 0.1 second blink so no second press lands
	/// mid-blink, then sends the number to the keypad.
	/// </summary>
	IEnumerator InputEvent(int num){
		AudioController.Play("input_01");
		for(var i=0; i<st02_input_btns.Length; i++){
			st02_input_btns[i].GetComponent<Collider>().enabled = false;
		}
		st02_input_btns[num].GetComponent<SpriteRenderer>().enabled = false;
		yield return new WaitForSeconds(0.1f);
		st02_input_btns[num].GetComponent<SpriteRenderer>().enabled = true;
		for(var i=0; i<st02_input_btns.Length; i++){
			st02_input_btns[i].GetComponent<Collider>().enabled = true;
		}
		st02_input.TenkeyInput(num);
	}

	IEnumerator CheckEvent(){
		AudioController.Play("input_01");
		// Only button 3 is blinked and locked here, so it is the check button in st02_input_btns.
		st02_input_btns[3].GetComponent<Collider>().enabled = false;
		st02_input_btns[3].GetComponent<SpriteRenderer>().enabled = false;
		yield return new WaitForSeconds(0.1f);
		st02_input_btns[3].GetComponent<SpriteRenderer>().enabled = true;
		st02_input_btns[3].GetComponent<Collider>().enabled = true;
		st02_input.TenkeyCheck();
	}

	IEnumerator FaildEvent(){
		// Blocks input for one second, then clears the keypad entry and shows the failure text.
		EventMode(true);
        yield return new WaitForSeconds(1);
		EventMode(false);
        st02_input.TenkeyReset();
		TextShow("Common_01",4);
	}

	/// <summary>
	/// Only SelectCharacter.Girl changes a face; any other value does nothing.
	/// </summary>
	public void FaceChange(SelectCharacter chara, string face_num = "0N0N")
	{
		switch(chara)
		{
			case SelectCharacter.Girl:
				sc00_chara.FaceChange(face_num);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// st02_basket_open[0] is shown when open is true and [1] otherwise, so exactly one of the two
	/// is active after each call.
	/// </summary>
	public void St02_Basket_Open(bool open,bool sound = true){
		if(sound){
			AudioController.Play("open_02");
		}
		st02_basket_open[0].SetActive(open);
		st02_basket_open[1].SetActive(!open);
	}

	IEnumerator IntroEvent01()
	{
		// Timed intro: pause, play the hungry sound, then change the face and show the next intro
		// text, with input blocked until the text.
		EventMode(true);
		yield return new WaitForSeconds(1f);
		AudioController.Play("hungry_01");
		yield return new WaitForSeconds(0.5f);
		EventMode(false);
		FaceChange(SelectCharacter.Girl, "100N");
		TextShow("Intro_01",10);
	}

	IEnumerator IntroEvent02()
	{
		EventMode(true);
		FaceChange(SelectCharacter.Girl, "000N");
		yield return new WaitForSeconds(1f);
		FaceChange(SelectCharacter.Girl, "100N");
		AudioController.Play("pen_01");
		yield return new WaitForSeconds(2f);
		FaceChange(SelectCharacter.Girl, "000N");
		// Swaps arm pose 1 for pose 2 during the writing sound.
		sc00_chara.arm[1].SetActive(false);
		sc00_chara.arm[2].SetActive(true);
		yield return new WaitForSeconds(1f);
		EventMode(false);
		TextShow("Intro_02",0);
	}

	IEnumerator CutWood()
	{
		// Clears item_knife2 before GetWood2 consumes knife_02, so a reload won't restore it.
		PlayerPrefs.SetString("item_knife2",string.Empty);
		EventMode(true);
		AudioController.Play("knife_01");
		yield return new WaitForSeconds(1f);
		EventMode(false);
		GetWood2();
	}

 	IEnumerator HandleSet(){
		// Three hammer hits, one second apart, step the handle through st02_set_handle[0], then
		// [1], then sc01_set_handle. The shelf lock is then removed and the shelf's open collider
		// enabled.
		EventMode(true);
		AudioController.Play("hammer_01");
		st02_set_handle[0].GetComponent<SpriteRenderer>().enabled = true;
		st02_set_handle[0].GetComponent<Collider>().enabled = false;
		yield return new WaitForSeconds(1f);
		AudioController.Play("hammer_01");
		st02_set_handle[0].SetActive(false);
		st02_set_handle[1].SetActive(true);
		yield return new WaitForSeconds(1f);
		AudioController.Play("hammer_01");
		st02_set_handle[1].SetActive(false);
		sc01_set_handle.SetActive(true);
		yield return new WaitForSeconds(1f);
		sc01_shelflock.SetActive(false);
		up_screen.sc01_right_open[1].GetComponent<Collider>().enabled = true;
		EventMode(false);
		sc01_handle[0].SetActive(true);
		sc01_handle[1].SetActive(true);

		UpscreenClose();
		UpscreenShow("Sc01_BookShelf","upscreen");
		TextShow("Stage",4);
	}

	IEnumerator CutWire()
	{
		// After a two second cut, both wire objects are hidden and the box's open collider on the
		// upscreen is enabled.
		EventMode(true);
		AudioController.Play("cut_01");
		yield return new WaitForSeconds(2f);
		EventMode(false);
		st02_wire[0].SetActive(false);
		st02_wire[1].SetActive(false);
		up_screen.sc01_box_open[1].GetComponent<Collider>().enabled = true;
		TextShow("Stage",6);
	}

	IEnumerator RepairMagicHand()
	{
		EventMode(true);
		AudioController.Play("hammer_02");
		yield return new WaitForSeconds(2f);
		EventMode(false);
		GetMagicHand2();
	}
    
	IEnumerator FallFruits()
	{
		EventMode(true);
		// The first fruit object loses its collider and both fade via TweenAlpha. Only after two
		// seconds is st02_fruits[1]'s collider enabled, so it can't be picked up mid-fall.
		st02_fruits[0].GetComponent<Collider>().enabled = false;
		st02_fruits[0].GetComponent<TweenAlpha>().PlayForward();
		st02_fruits[1].GetComponent<TweenAlpha>().PlayForward();
		yield return new WaitForSeconds(0.5f);
        AudioController.Play("gasa_02");
		yield return new WaitForSeconds(1.5f);
		EventMode(false);
		UpscreenShow("TextUp","upscreen");
		TextShow("Stage",12);
		st02_fruits[1].GetComponent<Collider>().enabled = true;
	}

	IEnumerator OpenLockBasket(){
		EventMode(true);
		// After the unlock sound, the keypad object is hidden and the collider of the basket's
		// closed view is enabled.
		AudioController.Play("unlock_01");
		yield return new WaitForSeconds(1f);
		EventMode(false);
		UpscreenClose();
		UpscreenShow("item_basket_01","upscreen");
		TextShow("Common_01",2);
		st02_input_obj.SetActive(false);
		st02_basket_open[1].GetComponent<Collider>().enabled = true;
	}
	/// <summary>
	/// Each cycle switches between two mouth faces for 0.25 seconds each, so cnt 3 lasts 1.5
	/// seconds.
	/// </summary>
	IEnumerator EatMouth(int cnt)
	{
		for(var i = 0; i < cnt; i ++)
		{
			FaceChange(SelectCharacter.Girl, "1N00");
			yield return new WaitForSeconds(0.25f);
			FaceChange(SelectCharacter.Girl, "1N0N");
			yield return new WaitForSeconds(0.25f);
		}
	}

	IEnumerator ClearEvent()
	{
		// clear_flg 1 marks the clear as pending for BackBtnAction, and the character collider is
		// turned off so the feeding can't restart.
		clear_flg = 1;
		sc00_up_chara.GetComponent<Collider>().enabled = false;
		btn.top_limiter = true;
		btn.bottom_limiter = true;
		ScreenActive(false);
		// Both bars fade out together over 1.5 seconds before the eating animation. Only the
		// bottom bar fades back, almost at once, and only its limiter is released.
		StartCoroutine(top_fade.FadeOut(1.5f));
		yield return StartCoroutine(bottom_fade.FadeOut(1.5f));
		EventMode(true);
		FaceChange(SelectCharacter.Girl, "1N0N");
		sc00_chara.arm[3].SetActive(true);
		st02_eat_food[0].SetActive(true);
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(EatMouth(3));
		yield return new WaitForSeconds(0.25f);
		st02_eat_food[0].SetActive(false);
		sc00_chara.arm[3].SetActive(false);
		yield return new WaitForSeconds(0.5f);
		sc00_chara.arm[3].SetActive(true);
		st02_eat_food[1].SetActive(true);
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(EatMouth(2));
		yield return new WaitForSeconds(0.25f);
		EventMode(false);
		yield return StartCoroutine(bottom_fade.FadeIn(0.01f));
		btn.bottom_limiter = false;
		TextShow("Clear",0);

		sc00_up_chara.GetComponent<Collider>().enabled = false;
	}
}
