/*
 * Warning indicator whose FillAmount is written to the _FillAmount property of the fore object's
 * material. The material is fetched on first use through renderer.material, which gives a
 * per-renderer instance.
 */
using UnityEngine;

public class ak_RpgWarnIndicator : MonoBehaviour {
    public GameObject fore;
    

    private Material mat;
    private float mFillAmount = 1f;


    public Material Material {
        get {
            if(mat == null)
            {
                mat = fore.GetComponent<Renderer>().material;
            }
            return mat; 
        }
    }


    public float FillAmount
    {
        get { return mFillAmount; }
        set {
            mFillAmount = value;
            Material.SetFloat("_FillAmount", mFillAmount);
        }
    }



}
