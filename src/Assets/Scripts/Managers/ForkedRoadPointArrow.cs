/*
 * Draws a UI arrow at a road-map fork that points from a start point toward one possible next
 * point, with icons for the actors that next point allows. SetPoint stores both points, refreshes
 * icons and tint, then marks the arrow ready and shows it; until then Start keeps the object
 * hidden and Update does nothing. Each frame Update maps both points from the game camera's view
 * into HUD space, places the arrow on the start point and rotates it toward the next.
 */
using UnityEngine;

public class ForkedRoadPointArrow : MonoBehaviour
{
    ////////////////////////////////////////////////////////////////////////////////
    private const float DEF_DIR = 90f;

    ////////////////////////////////////////////////////////////////////////////////
    private bool Initialized;
    private Transform MyTransform;
    private RoadMapPoint StartPoint;
    private RoadMapPoint NextPoint;

    [SerializeField]
    private UISprite ArrowSprite;

    [SerializeField]
    private UISprite[] IconSprite;

    //---------------------------------------------
    private Camera HUDCamera;
    [SerializeField]
    private Camera GameCamera;

    ////////////////////////////////////////////////////////////////////////////////
    #region Method
    /// <summary>
    /// 分岐点が初登場したときに選択肢の矢印をセットする処理
    /// Sets the arrow of choice when it appears at the fork.
    /// </summary>
    /// <param name="_start"></param>
    /// <param name="_next"></param>
    public void SetPoint( RoadMapPoint _start, RoadMapPoint _next )
    {
        this.StartPoint = _start;
        this.NextPoint  = _next;

        // All icons are hidden first so icons from an earlier call do not stay visible.
        for ( int i = 0; i < this.IconSprite.Length; i++ )
        {
            if ( this.IconSprite[ i ].enabled ) this.IconSprite[ i ].enabled = false;
        }
        if (this.NextPoint.AllowActor != null && this.NextPoint.AllowActor.Length > 0)
        {
            for (int i = 0; i < this.NextPoint.AllowActor.Length; i++)
            {
                // Actors beyond the number of icon slots are dropped: three allowed actors with
                // two icons show only the first two.
                if (i < this.IconSprite.Length)
                {
                    // The actor's enum value is appended to "Icon_0", so a value of 3 selects
                    // "Icon_03".
                    this.IconSprite[i].spriteName = "Icon_0" + (int)this.NextPoint.AllowActor[i];
                    this.IconSprite[i].enabled = true;
                }
            }
        }

        // A point that is not permitted greys the arrow and every icon, hidden ones included, to
        // half brightness.
        if ( !this.NextPoint.IsPermit )
        {
            this.ArrowSprite.color = new Color(0.5f, 0.5f, 0.5f);
            for ( int i = 0; i < this.IconSprite.Length; i++ ){
                this.IconSprite[i].color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
        else
        {
            this.ArrowSprite.color = Color.white;
            for ( int i = 0; i < this.IconSprite.Length; i++ ){
                this.IconSprite[i].color = Color.white;
            }
        }
        this.Initialized = true;

        this.Show();
    }

    /// <summary>
    /// 選択肢の矢印を表示する
    /// Show the choice arrow
    /// </summary>
    public void Show() { this.gameObject.SetActive(true); }
    public void Hide() { this.gameObject.SetActive(false); }

    // 2地点間の角度を求める(degree)
    private float GetDirection( Vector2 _from, Vector2 _to )
    {
        float ret = 0.0f;
        // Identical points skip the math and return 0 rather than -90.
        if ( _from.x != _to.x || _from.y != _to.y )
        {
            float Dx = ( _to.x - _from.x );
            float Dy = ( _to.y - _from.y );
            ret = Mathf.Atan2( Dy, Dx );

            // Atan2 measures from the +x axis, and subtracting DEF_DIR makes straight up 0°: a
            // target directly above gives 90 - 90 = 0, one to the right gives 0 - 90 = -90.
            return ret * Mathf.Rad2Deg - ForkedRoadPointArrow.DEF_DIR;
        }
        return ret;
    }

    /// <summary>
    /// 選択肢の矢印を押したときに鳴らす通知に紐付いたメソッド
    /// Method tied to notification to sound when pressing choice arrow
    /// </summary>
    public void OnClickArrow()
    {
        if ( !this.NextPoint.IsPermit )
        {
            return;
        }
    }
    #endregion

    ////////////////////////////////////////////////////////////////////////////////
    #region MonoBehaviour
    private void Start()
    {
        this.MyTransform   = this.transform;
        this.HUDCamera     = UICamera.mainCamera;

        this.Hide();
    }

    private void Update()
    {
        if ( !this.Initialized ) return;

        // Each world position becomes a 0–1 viewport coordinate of the game camera, which the HUD
        // camera then maps into its own world space, so the arrow overlays the point on screen.
        Vector3 _start = this.GameCamera.WorldToViewportPoint( this.StartPoint.MyTransform.position );
        Vector3 _next  = this.GameCamera.WorldToViewportPoint( this.NextPoint.MyTransform.position );

        _start = this.HUDCamera.ViewportToWorldPoint( _start );
        _start.z = 0f;

        _next  = this.HUDCamera.ViewportToWorldPoint( _next );
        _next.z = 0f;

        this.MyTransform.position = _start;
        this.MyTransform.localRotation = Quaternion.Euler( new Vector3( 0f, 0f, this.GetDirection( _start, _next ) ) );
    }

    private void OnDestroy()
    {
        this.Initialized = false;
    }
    #endregion
}
