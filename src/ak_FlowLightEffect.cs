/*
 * Moves a flow-light band across a sprite through its material. Awake works out where the sprite
 * lies inside its atlas texture as fractions. Start passes these fractions to the shader so the
 * effect can map to the sprite's own area. Update then advances the band offset each frame and
 * wraps it around.
 */
using UnityEngine;

public class ak_FlowLightEffect : MonoBehaviour {
    Material mat;
    public float mUvSpeed = 0.5f;
    public float mUvXMax = 1.0f;
    private float mUvAdd = 0.0f;
    public float mUvStart = 0f;
    private bool mIsPlaying;
    public float IsOpenFlowLight = 0f;
    private float lastTime = 0;

    private float widthRate;
    private float heightRate;
    private float xOffsetRate;
    private float yOffsetRate; 
    private UISprite sprite;

    void Awake() { 
        mat = GetComponent<UISprite>().material;
        mUvAdd = 0;
        mIsPlaying = true;

        sprite = this.GetComponent<UISprite>();

        widthRate = sprite.GetAtlasSprite().width * 1.0f / sprite.atlas.spriteMaterial.mainTexture.width;
        heightRate = sprite.GetAtlasSprite().height * 1.0f / sprite.atlas.spriteMaterial.mainTexture.height;
        xOffsetRate = sprite.GetAtlasSprite().x * 1.0f / sprite.atlas.spriteMaterial.mainTexture.width;
        // The atlas measures y from the top, while UV measures it from the bottom, so the offset
        // is flipped. With a 1024-pixel texture and a sprite at y=100 with height 50, the result
        // is (1024−150)/1024 ≈ 0.854.
        yOffsetRate = (sprite.atlas.spriteMaterial.mainTexture.height - (sprite.GetAtlasSprite().y + sprite.GetAtlasSprite().height)) * 1.0f / sprite.atlas.spriteMaterial.mainTexture.height;
       
        // The flag is read only once here, so later changes to IsOpenFlowLight do not reach the
        // material.
        mat.SetFloat("_IsOpenFlowLight", IsOpenFlowLight);
    }

    void Start() {
        sprite.material.SetFloat("_WidthRate", widthRate);
        sprite.material.SetFloat("_HeightRate", heightRate);
        sprite.material.SetFloat("_XOffset", xOffsetRate);
        sprite.material.SetFloat("_YOffset", yOffsetRate); 
    }

    void Update() {
        if (mIsPlaying)
        {
            if (sprite.enabled)
            {
                sprite.enabled = false;
                sprite.enabled = true;
                // The offset grows by speed × real delta time. At 0.5 with a maximum of 1, one
                // full pass takes about two seconds.
                mUvAdd += this.mUvSpeed * RealTime.deltaTime;
                mat.SetFloat("_FlowLightOffset", mUvStart + mUvAdd);
                // The value that reaches the maximum is sent before it is reset, so the shader
                // sees the full end of the pass.
                if (this.mUvAdd >= mUvXMax)
                {
                    mUvAdd = 0.0f;
                }
            }
        }
    }
}
