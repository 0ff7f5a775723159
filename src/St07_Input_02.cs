/*
 * Implements a keypad that appends digits to input_text up to input_max, lights the first
 * input_cnt display sprites, and on a check compares the text with every answer_text entry. It
 * invokes clear on a match and faild otherwise, resetting first when autocheck is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class St07_Input_02 : MonoBehaviour
{
	public GameObject[] tenkey_obj;
	public GameObject[] display_num;
	public string input_text { get; set; }
	public int input_cnt { get; set; }

	public string[] answer_text;
	public int input_max;
	public bool autocheck;	// 入力するたびに判定を行う時はチェック

	[SerializeField]
	UnityEvent clear;
	[SerializeField]
	UnityEvent faild;

	// 電卓ボタンを押したときに番号を送る
	public void TenkeyInput(int num)
	{
		// 確認ボタン
		if (num == 100)
		{
			TenkeyCheck();
		}
		// リセットボタン
		else if (num == 101)
		{
			TenkeyReset();
		}
		// 数字ボタン
		else
		{
			// Digits beyond input_max are ignored; with autocheck, the check runs as soon as the
			// last allowed digit arrives.
			if (input_cnt < input_max)
			{
				input_cnt++;
				input_text += num;
				NumberDisplay();
				if (autocheck && input_cnt == input_max)
				{
					TenkeyCheck();
				}
			}
		}
	}

	// リセットする
	public void TenkeyReset()
	{
		input_cnt = 0;
		input_text = string.Empty;
		for (int i = 0; i < display_num.Length; i++)
		{
			display_num[i].GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	// 判定するボタンを押した時の処理
	public void TenkeyCheck()
	{
		// 入力したテキストを比較して一致しているか比べる
		for (int i = 0; i < answer_text.Length; i++)
		{
			if (input_text == answer_text[i])
			{
				clear.Invoke();
				return;
			}
		}

		// 自動判定でなおかつ一致しないならリセットする
		if (autocheck)
		{
			TenkeyReset();
		}

		// 不正解だった時の処理
		faild.Invoke();
	}

	// 数字を打ち込んだら入力内容を反映する
	void NumberDisplay()
	{
		if (display_num.Length > 0)
		{
			for (int i = 0; i < display_num.Length; i++)
			{
				display_num[i].GetComponent<SpriteRenderer>().enabled = false;
			}
			// display_num needs at least input_max entries; after 3 digits, sprites 0 to 2 show.
			for (int i = 0; i < input_cnt; i++)
			{
				display_num[i].GetComponent<SpriteRenderer>().enabled = true;
			}
		}
	}
}
