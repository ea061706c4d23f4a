/*
 * Bobs the indicator up and down around its starting local position along a cosine, with amplitude
 * 0.24 at 3 radians per second. Its starting direction is picked at random in Awake, so some
 * indicators move opposite to others.
 */
using UnityEngine;

public class ak_VipIndicator : MonoBehaviour {
    float radian = 0;
    float perRadian = 3;
    float radius = 0.24f;
    private Vector3 oldPos;
    private int dir = 1;
    void Awake()
    {
        int i = Random.Range(0, 2);
        dir = i == 0 ? 1 : -1;
    }

	// Use this for initialization
	void Start () {
        oldPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
        radian += perRadian * Time.deltaTime;
        float y = Mathf.Cos(radian) * radius;
        transform.localPosition = oldPos + new Vector3(0, dir * y, 0);
	}
}
