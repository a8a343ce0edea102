/*
 * Once at Start, divides each axis of the local scale by the parent's scale on that axis,
 * cancelling the parent's scaling; for example, local 2 under parent 4 becomes 0.5. A parent is
 * required.
 */
using Boo.Lang.Runtime;
using UnityEngine;
public class invertScale : MonoBehaviour
{
    public virtual void Start()
    {
        float v;
        v = transform.localScale.x * (1f / transform.parent.localScale.x);
        Vector3 updated;
        updated = transform.localScale;
        updated.x = v;
        transform.localScale = updated;
        v = transform.localScale.y * (1f / transform.parent.localScale.y);
        updated = transform.localScale;
        updated.y = v;
        transform.localScale = updated;
        v = transform.localScale.z * (1f / transform.parent.localScale.z);
        updated = transform.localScale;
        updated.z = v;
        transform.localScale = updated;
    }
}
