/*
 * Swaps the sprite2D of a UI2DSprite among a fixed list, either by name or by list index, and
 * reports which one is shown. Awake fills sprite_names in the same order as sprites, and the name
 * lookups below rely on that index alignment.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スプライトコントローラ
/// </summary>
/// <description>スプライトアニメーション、及びアタッチしてあるコンポーネントのコンテンツを切り替える
[RequireComponent(typeof(UI2DSprite))]
public class UI_SpriteController : MonoBehaviour
{
    [SerializeField]
    private UI2DSprite unity_sprite;
    public List<Sprite>  sprites;
    private List<string> sprite_names = new List<string>();
  
    void Awake(){
        for(int i = 0; i < sprites.Count; i++){
            sprite_names.Add(sprites[i].name);
        }
    }
    
    /*!
     * @brief 名前からスプライトを画像を取得
     * @param sprite_name 変更する画像名
     * @return なし
     */
    public void Change(string sprite_name)
    {
        // The first name match wins; an unknown name only logs a message and the current sprite
        // stays.
        for(int i = 0; i < sprites.Count; i++){
            if(sprite_names[i] == sprite_name){
                unity_sprite.sprite2D = sprites[i];
                return;
            }
        }
        Debug.Log("Error: " + sprite_name + " is not.");
    }
    
    /*!
     * @brief 番号からスプライトを検索
     * @param num　変更する配列番号
     * @return なし
     */
    public void ChangeNum(int num)
    {
        // No range check is made, so num outside the list throws; ChangeLocationText in UI_Toolbar
        // passes its number straight here.
        unity_sprite.sprite2D = sprites[num];
    }
    
    public string GetNowSprite(){
        return unity_sprite.sprite2D.name;
    }
    
    /// <summary>
    /// Returns -1 when the displayed sprite's name matches no list entry, and the first matching
    /// index when several share a name.
    /// </summary>
    public int GetNowSpriteNum(){
        for(int i = 0; i < sprites.Count; i++){
            if(sprite_names[i] == unity_sprite.sprite2D.name){
                return i;
            }
        }
        return -1;
    }
}
