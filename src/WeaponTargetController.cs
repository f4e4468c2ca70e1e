using UnityEngine;

/// <summary>
/// Aim indicator of a weapon, turned towards the aim by the weapon controller; its own position is
/// where bullets leave. Straight and wave shots show a range shape, hurl shots a landing circle
/// with a line to it.
/// </summary>
public class WeaponTargetController : MonoBehaviour
{
    public SpriteRenderer rangeObj;
    public SpriteRenderer targetTransform;
    public LineRenderer lineRender;

    private BULLET_TYPE bulletType;
    private float targetWidth;

    /// <summary>
    /// angle is the spread in degrees, range the reach and radius the blast radius of hurl shots.
    /// The indicator art points along -x.
    /// </summary>
    public void SetupTarget(SHOOT_TYPE shootType, float angle, float range, float radius)
    {
        bool hurl = shootType == SHOOT_TYPE.HURL;
        rangeObj.gameObject.SetActive(!hurl);
        targetTransform.gameObject.SetActive(hurl);
        lineRender.enabled = hurl;
        float width = Mathf.Max(targetWidth, 2 * range * Mathf.Tan(angle / 2 * Mathf.Deg2Rad));
        rangeObj.transform.localScale = new Vector3(range, width, 1);
        rangeObj.transform.localPosition = new Vector3(-range / 2, 0, 0);
        targetTransform.transform.localScale = 2 * radius * Vector3.one;
    }

    public void SetBulletType(BULLET_TYPE bulletType)
    {
        this.bulletType = bulletType;
    }

    /// <summary>
    /// Width of the straight aim: every bullet line side by side.
    /// </summary>
    public void SetTargetWidth(float width)
    {
        targetWidth = width;
        Vector3 scale = rangeObj.transform.localScale;
        rangeObj.transform.localScale = new Vector3(scale.x, Mathf.Max(scale.y, width), 1);
    }

    /// <summary>
    /// Puts the landing circle on the aimed point.
    /// </summary>
    public void SetPos(Vector3 pos)
    {
        targetTransform.transform.position = pos;
        lineRender.SetPosition(0, transform.position);
        lineRender.SetPosition(1, pos);
    }
}
