/*
 * Shows one face by turning off every object in eye, hoho, mayu and mouth, then turning on at most
 * one entry per list, chosen by a four-character code.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sc00_CharaSet : MonoBehaviour {
    
    //特定部位のリスト
    public List<GameObject> eye;
    public List<GameObject> hoho;
    public List<GameObject> mayu;
    public List<GameObject> mouth;
    
    //その他表情表現のリスト
    public List<GameObject> arm;
    
    public GameObject mecha;
    public GameObject emo;
    public GameObject ase;
    
    //顔画像の変更
    public void FaceChange(string face_num)
    {
        List<GameObject> faces = new List<GameObject>();
        faces.AddRange(eye);
        faces.AddRange(hoho);
        faces.AddRange(mayu);
        faces.AddRange(mouth);

        List<int> nums = new List<int>();

        //常時「すべて表示しない」
        for(int i = 0; i < faces.Count; i++){
            faces[i].SetActive(false);
        }
        
        //データ受け取りを「４文字」毎に切り分ける
        for(int i = 0; i < 4; i++){
            if(face_num.Substring(i,1) == "N")
                nums.Add(65535);
            else
                nums.Add(int.Parse(face_num.Substring(i,1)));
        }
        
        
        // The Count-1 check skips an index past the end of its list, so an out-of-range digit
        // leaves that part off.
        if(eye.Count-1 >= nums[0]) eye[ nums[0] ].SetActive(true);
        if(hoho.Count-1 >= nums[1]) hoho[ nums[1] ].SetActive(true);
        if(mayu.Count-1 >= nums[2]) mayu[ nums[2] ].SetActive(true);
        if(mouth.Count-1 >= nums[3]) mouth[ nums[3] ].SetActive(true);
        
    }
}
