/*
 * Implements a dial lock. Each dial holds a value in input_num that cycles from 0 to input_max-1
 * on each press, shown by sprite frame, colour, position or z rotation according to mode. A check
 * joins the values into a string and compares it with every answer_text entry, invoking clear once
 * on a match and faild otherwise.
 */
using UnityEngine;
using UnityEngine.Events;

public class St07_Input_01 : MonoBehaviour
{
	// 変化する要素
	[SerializeField]
	Mode mode = Mode.Sprite;

	// 選んでいる数字を種別ごとに保存する
	public int[] input_num { get; set; }
	[SerializeField]
	GameObject[] input_objs;
	[SerializeField]
	SpriteController[] change_sprt;
	[SerializeField]
	Vector3[] change_transform;
	[SerializeField]
	Color[] change_color;

	public string[] answer_text;
	public int input_max;
	public bool autocheck;	// 入力するたびに判定を行う時はチェック
	bool clear_flg;

	[SerializeField]
	UnityEvent clear;
	[SerializeField]
	UnityEvent faild;

	// Start
	void Start()
	{
		// Sized to input_objs in Start, so ToggleInput and TenkeyReset need Start to have run
		// first.
		input_num = new int[input_objs.Length];
	}

	// 電卓ボタンを押したときに番号を送る
	public void ToggleInput(int num)
	{
		// 確認ボタン
		if (num == 100)
		{
			ToggleCheck();
		}
		// リセットボタン
		else if (num == 101)
		{
			TenkeyReset();
		}
		// 数字ボタン
		else
		{
			// Wraps around: with input_max 4, a dial goes 0, 1, 2, 3, 0.
			if (input_num[num] == input_max - 1)
			{
				input_num[num] = 0;
			}
			else
			{
				input_num[num]++;
			}
			ToggleElement(num);
			if (autocheck)
			{
				ToggleCheck();
			}
		}
	}

	// 入力ボタンが押されたときの動作
	void ToggleElement(int num)
	{
		// 見た目を入力した番号にあわせて切り替える
		if (mode == Mode.Sprite)
		{
			SpriteController spr = input_objs[num].GetComponent<SpriteController>();
			spr.ChangeNum(input_num[num]);
		}

		else if (mode == Mode.Color)
		{
			SpriteRenderer sprite_renderer = input_objs[num].GetComponent<SpriteRenderer>();
			sprite_renderer.color = change_color[input_num[num]];
		}

		else if (mode == Mode.Position)
		{
			Transform tf = input_objs[num].transform;
			tf.localPosition = change_transform[input_num[num]];
		}

		else if (mode == Mode.Rotation)
		{
			Transform tf = input_objs[num].transform;
			float x = tf.localEulerAngles.x;
			float y = tf.localEulerAngles.y;
			// Only z is taken from change_transform; x and y keep their current rotation.
			float z = change_transform[input_num[num]].z;
			tf.localEulerAngles = new Vector3(x, y, z);
		}
	}

	// リセットする
	public void TenkeyReset()
	{
		// 入力用配列を初期化する
		for (int i = 0; i < input_num.Length; i++)
		{
			input_num[i] = 0;
		}

		// ダイアルをリセットする
		for (int i = 0; i < input_objs.Length; i++)
		{
			if (mode == Mode.Sprite)
			{
				input_objs[i].GetComponent<SpriteController>().ChangeNum(0);
			}
			else if (mode == Mode.Color)
			{
				input_objs[i].GetComponent<SpriteRenderer>().color = change_color[0];
			}
			else if (mode == Mode.Position)
			{
				input_objs[i].transform.localPosition = change_transform[0];
			}
			else if (mode == Mode.Rotation)
			{
				Transform tf = input_objs[i].transform;
				float x = tf.localEulerAngles.x;
				float y = tf.localEulerAngles.y;
				float z = change_transform[input_num[0]].z;
				input_objs[i].transform.localEulerAngles = new Vector3(x, y, z);
			}
		}
	}

	// 判定するボタンを押した時の処理
	public void ToggleCheck()
	{
		// 連続で押したら無効にする
		if (clear_flg)
		{
			// Once solved, every later check does nothing, including checks from autocheck.
			return;
		}
		// 入力した数字を文字列にして比較用配列を作る
		string check_text = string.Empty;
		// Values are joined without separators, so {3,0,7} gives "307"; a value of 10 or more adds
		// two characters.
		for (int i = 0; i < input_num.Length; i++)
		{
			check_text += input_num[i];
		}

		// 比較する
		for (int i = 0; i < answer_text.Length; i++)
		{
			if (check_text == answer_text[i])
			{
				// 正解したときの処理
				for (int i2 = 0; i2 < input_objs.Length; i2++)
				{
					if (input_objs[i2].GetComponent<Collider>() != null)
					{
						input_objs[i2].GetComponent<Collider>().enabled = false;	// 触れないようにする
					}
				}
				clear.Invoke();
				clear_flg = true;
				return;
			}
		}

		// 不正解だった時の処理
		faild.Invoke();
	}

	// 変化させる種類
	public enum Mode
	{
		Sprite,
		Color,
		Position,
		Rotation
	}
}
