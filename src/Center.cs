/*
 * Positions centerObj once, at start, by moving from obj1 along one axis by a fraction of the
 * straight-line distance between obj1 and obj2.
 */
using UnityEngine;

public class Center : MonoBehaviour {

    public enum CENTER_TYPE
    {
        HORIZONTAL,
        VERTICAL
    }

    public GameObject obj1;
    public GameObject obj2;
    public GameObject centerObj;
    public CENTER_TYPE type;
    public float distanceRateFromObj1 = 0.5f;

    void Start()
    {
        // The distance is measured in 3D, but only x or y moves; with distance 4 and rate 0.5, p
        // shifts 2 units from obj1.
        float distance = Vector3.Distance(obj1.transform.position, obj2.transform.position);
        Vector3 p = obj1.transform.position;
        switch (type)
        {
            case CENTER_TYPE.HORIZONTAL:
                {
                    p.x += distance * distanceRateFromObj1;
                }
                break;

            case CENTER_TYPE.VERTICAL:
                {
                    p.y -= distance * distanceRateFromObj1;
                }
                break;
        }
        centerObj.transform.position = p;
    }
}
