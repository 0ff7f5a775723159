/*
 * A numeric keypad that appends digits up to input_max, lights one display sprite per entered
 * digit, and compares the text with answer_text. It fires the clear or faild UnityEvent depending
 * on the result.
 */
using UnityEngine;

public class St02_Input : MonoBehaviour {
	public GameObject[] tenkey_obj;
	public GameObject[] display_num;
	public string answer_text;
	public int input_cnt{get;set;}
	public string input_text {get;set;}
	public int input_max;
	public bool autocheck;
	[SerializeField] private UnityEngine.Events.UnityEvent clear;
	[SerializeField] private UnityEngine.Events.UnityEvent faild;
	
	/// <summary>
	/// 100 runs the check, 101 resets, and any other number is a digit. With autocheck, the check
	/// runs as soon as input_max digits are in.
	/// </summary>
	public void TenkeyInput(int num){
		if(num == 100){
			TenkeyCheck();
		}else if(num == 101){
			TenkeyReset();
		}else{
			if(input_cnt < input_max){
				input_cnt ++;
				// Starting from a null input_text, appending 1 then 2 gives "12", because string
				// concatenation treats null as empty.
				input_text += num;
				NumberDisplay();

				if(autocheck && input_cnt == input_max){
					TenkeyCheck();
				}
			}
		}
	}

	public void TenkeyReset(){
		input_cnt = 0;
		input_text = string.Empty;
		for(var i=0; i<display_num.Length; i++){
			display_num[i].GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	/// <summary>
	/// When autocheck is off, a wrong answer keeps the typed digits, so the faild handler has to
	/// reset the keypad itself.
	/// </summary>
	public void TenkeyCheck(){
		if(input_text == answer_text){
			clear.Invoke();
		}else{
			if(autocheck)
			TenkeyReset();
			faild.Invoke();
		}
	}
	private void NumberDisplay(){
		if(display_num.Length != 0){
			for(var i=0; i<display_num.Length; i++){
				display_num[i].GetComponent<SpriteRenderer>().enabled = false;
			}

			// Lights display_num[0] up to input_cnt minus one, so input_max must not exceed
			// display_num.Length.
			for(var i=0; i<input_cnt;i++){
				display_num[i].GetComponent<SpriteRenderer>().enabled = true;
			}
		}
	}
}
