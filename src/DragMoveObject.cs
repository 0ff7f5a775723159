/*
 * Lets the player drag this object with the mouse across a plane at its current camera depth, and
 * can keep its local position inside a box. OnMouseDown records the object's screen depth and the
 * offset between the object and the touched world point. OnMouseDrag reuses both on each drag
 * call, so the object keeps the same grab point instead of snapping its centre to the cursor.
 * OnMouseUp zeroes both values. While pause_flg is set, drag calls do nothing.
 */
using UnityEngine;

public class DragMoveObject : MonoBehaviour
{
    /// <summary>
    /// When true, dragging is confined to limit_min..limit_max, and those bounds are compared
    /// against localPosition.
    /// </summary>
    public bool limit_on;
    public Vector3 limit_min;
    public Vector3 limit_max;

    public bool pause_flg { get; set;}
    
    /// <summary>
    /// Screen-space position of the object at press time; its z is the camera depth that turns the
    /// 2D mouse point back into world space.
    /// </summary>
    Vector3 screen_point;
    /// <summary>
    /// World-space difference between the object and the point under the cursor at press time,
    /// added back on every drag call.
    /// </summary>
    Vector3 offset;
    void OnMouseDown()
    {
        Vector3 mouse = Input.mousePosition;

        screen_point = Camera.main.WorldToScreenPoint(this.transform.position);

        Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, screen_point.z));
        offset = this.transform.position - p;
    }
    void OnMouseUp()
    {
        screen_point = new Vector3(0, 0, 0);
        offset = new Vector3(0, 0, 0);
    }
    
    void OnMouseDrag(){
        if(pause_flg)return;
        
        Vector3 mouse = Input.mousePosition;
        Vector3 make_position = new Vector3(mouse.x, mouse.y, screen_point.z);
        
        Vector3 point = Camera.main.ScreenToWorldPoint(make_position) + offset;
        
        if(limit_on){
            // An axis can move only while it lies within the limits widened by 0.01, so an axis
            // OverReset has just clamped to a bound can still move; e.g. limit_max.x = 2 clamped
            // to 2.0 passes 2.0 <= 2.01.
            if((this.transform.localPosition.x <= limit_max.x + 0.01f) &&
                (this.transform.localPosition.x >= limit_min.x - 0.01f)){
                this.transform.position = new Vector3(point.x, this.transform.position.y, this.transform.position.z);
            }
            if((this.transform.localPosition.y <= limit_max.y + 0.01f) &&
                (this.transform.localPosition.y >= limit_min.y - 0.01f)){
                    this.transform.position = new Vector3(this.transform.position.x, point.y, this.transform.position.z);
                }
            if((this.transform.localPosition.z <= limit_max.z + 0.01f) &&
                (this.transform.localPosition.z >= limit_min.z - 0.01f)){
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, point.z);
                }
                
            // Clamping after the per-axis moves pulls back any axis this drag call pushed beyond a
            // bound.
            OverReset();
        }else{
            this.transform.position = point;
        }
    }
    
    /// <summary>
    /// マウス移動範囲制限
    /// </summary>
    private void OverReset(){
        if(this.transform.localPosition.x > limit_max.x){
            this.transform.localPosition = new Vector3(limit_max.x, this.transform.localPosition.y, this.transform.localPosition.z);
        }
        if(this.transform.localPosition.x < limit_min.x){
            this.transform.localPosition = new Vector3(limit_min.x, this.transform.localPosition.y, this.transform.localPosition.z);
        }
        
        if(this.transform.localPosition.y > limit_max.y){
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, limit_max.y, this.transform.localPosition.z);
        }
        if(this.transform.localPosition.y < limit_min.y){
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, limit_min.y, this.transform.localPosition.z);
        }
        
        if(this.transform.localPosition.z > limit_max.z){
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, limit_max.z);
        }
        if(this.transform.localPosition.z < limit_min.z){
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, limit_min.z);
        }
    }
}
