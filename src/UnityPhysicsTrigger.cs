/*
 * Fires UnityEvents set in the Inspector when this object touches objects whose names match an
 * entry in target, for both solid collisions and trigger colliders. Matching compares transform
 * names, so any object that shares a target's name also matches. object_name holds the name of the
 * last touching object and is emptied on every exit. Both stay handlers fire only while it is not
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Unity Physics Trigger
/// </summary>
/// <description>
/// Unity物理演算のトリガーをまとめたもの
public class UnityPhysicsTrigger : MonoBehaviour {

    [SerializeField]
    private List<GameObject> target;
    [SerializeField]
    private UnityEvent Enter_Event;
    [SerializeField]
    private UnityEvent Stay_Event;
    [SerializeField]
    private UnityEvent Exit_Event;

    /// <summary>
    /// 対象のオブジェクトに接触した時に取得する名前
    /// </summary>
    public string object_name { get; set;}

    /// <summary>
    /// 名前を空に設定する
    /// </summary>
    private void Awake() {
        // An empty name stands for no contact, and the stay handlers test for it.
        object_name = string.Empty;
    }


    /// <summary>
    /// 対象のコライダーと接触した一回のみ呼ばれる
    /// </summary>
    /// <param name="obj">Collisionの情報</param>
    private void OnCollisionEnter(Collision obj) {
        //当たってきた対象の名前を入力
        object_name = obj.transform.name;
        // The event fires once per matching list entry, so a name listed twice fires it twice.
        for(int i = 0; i < target.Count; i++){
            if(object_name == target[i].transform.name){
                Enter_Event.Invoke();
            }
        }
    }
    
    /// <summary>
    /// 対象のコライダーと接触し続ける（ずっと呼ばれる）
    /// </summary>
    /// <param name="obj">Collisionの情報</param>
    private void OnCollisionStay(Collision obj) {
        //対象に当たるのが確定していて、返事が出来ていなかった場合の処理
        if(obj != null){
            // Refreshing the name here refills object_name after another object's exit has emptied
            // it while this contact goes on.
            object_name = obj.transform.name;
        }
        for(int i = 0; i < target.Count; i++){
            if(obj.transform.name == target[i].transform.name &&
                object_name != string.Empty){
                Stay_Event.Invoke();
            }
        }
    }
    
    /// <summary>
    /// 対象のコライダーと接触していない状態になった場合
    /// </summary>
    /// <param name="obj">Collisionの情報</param>
    private void OnCollisionExit(Collision obj) {
        //終了処理では名前を空にして接触していない状態にする
        object_name = string.Empty;
        // Exit_Event fires only for a target, but the name is emptied for any object that leaves.
        for(int i = 0; i < target.Count; i++){
            if(obj.transform.name == target[i].transform.name){
                Exit_Event.Invoke();
            }
        }
    }

    /// <summary>
    /// 対象のトリガー名と接触した一回のみ呼ばれる
    /// </summary>
    /// <param name="obj">Colliderの情報</param>
    private void OnTriggerEnter(Collider obj) {
        //当たってきた対象の名前を入力
        object_name = obj.transform.name;
        for(int i = 0; i < target.Count; i++){
            if(object_name == target[i].transform.name){
                Enter_Event.Invoke();
            }
        }
    }
    
    /// <summary>
    /// 対象のトリガー名と接触し続ける（ずっと呼ばれる）
    /// </summary>
    /// <param name="obj">Colliderの情報</param>
    private void OnTriggerStay(Collider obj) {
        //対象に当たるのが確定していて、返事が出来ていなかった場合の処理
        for(int i = 0; i < target.Count; i++){
            if(obj.transform.name == target[i].transform.name &&
                object_name != string.Empty){
                Stay_Event.Invoke();
            }
        }
    }
    
    /// <summary>
    /// 対象のトリガーと接触していない状態になった場合
    /// </summary>
    /// <param name="obj">Colliderの情報</param>
    private void OnTriggerExit(Collider obj) {
        //終了処理では名前を空にして接触していない状態にする
        object_name = string.Empty;
        // OnTriggerStay never refills object_name, so after any trigger exit, even by an object
        // that is not a target, Stay_Event stays silent until the next trigger enter.
        for(int i = 0; i < target.Count; i++){
            if(obj.transform.name == target[i].transform.name){
                Exit_Event.Invoke();
            }
        }
    }
}
