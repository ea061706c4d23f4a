/*
 * Base for NGUI UI states: each instance owns a root GameObject named after its runtime type.
 * AddHolder parents prefab holders under that root and routes their clicks to OnClick, and Active
 * and Destroy then act on every registered holder.
 */
using UnityEngine;
using System.Collections.Generic;
using jalriNor.UI;


[System.Serializable]
public abstract class ak_NGUIState : AbsCoroutineUIState
{
	public GameObject go;
	
	public ak_NGUIState () : base()
	{
		go = new GameObject (this.GetType ().Name);
		// PrefabHolders already exists here because field initializers run before constructor
		// code, so subclasses can call AddHolder from Init.
		Init ();
	}
	
	public virtual void Active (bool active)
	{
		for (int i = 0; i < PrefabHolders.Count; i++) {
			PrefabHolders [i].go.SetActiveRecursively (active);
		}
	}
	public void AddHolder (ak_NGUIPrefabHolder holder)
	{
		if (!PrefabHolders.Contains (holder)) {
			PrefabHolders.Add (holder);
			holder.go.transform.parent = go.transform;
			holder.go.transform.localPosition = Vector3.zero;

			// Only click components present at add time are wired, and a holder already in the
			// list is skipped, so its clicks are not wired twice.
			foreach (NGUIClick click in holder.go.GetComponentsInChildren<NGUIClick>())
        	{
        	    click.onClick += OnClick;
        	}
		}
	}

	public virtual void Destroy ()
	{
		for (int i = 0; i < PrefabHolders.Count; i++) {
			PrefabHolders [i].Destroy ();
		}
		PrefabHolders.Clear ();
		
		GameObject.Destroy (go);
	}

	public ak_NGUIPrefabHolder GetHolderByName (string prefabName)
	{
		for (int i = 0; i < PrefabHolders.Count; i++) {
			ak_NGUIPrefabHolder holder = PrefabHolders [i];
			if (holder.PrefabName.Equals (prefabName)) {
				return holder;
			}
		}
		return null;
	}

	public abstract void Init ();
	
	public abstract void OnClick(GameObject go, object obj);

	public override string Key ()
	{
		return this.GetType().Name;
	}
	
	public List<ak_NGUIPrefabHolder> PrefabHolders = new List<ak_NGUIPrefabHolder> ();

	public abstract void Reset(params object[] messages);

	public virtual GameObject GetGameObject(GameObject obj,string path){
		// Transform.Find returns null for an unknown path, so a missing child throws here instead
		// of returning null.
		return obj.transform.Find(path).gameObject;
	}
	
	public T GetComponent<T>(GameObject obj,string path) where T : UnityEngine.Component{
		return obj.transform.Find(path).GetComponent<T>();
	}
	
	/// <summary>
	/// All four button states get the same sprite, so the image stays fixed on hover, press and
	/// disable; a sprite without UIImageButton only gets spriteName.
	/// </summary>
	protected void setButtonSprite(UISprite sp, string spName) {
        sp.spriteName = spName;
        UIImageButton button = sp.GetComponent<UIImageButton>();
        if (button != null) {
            button.normalSprite = spName;
            button.hoverSprite = spName;
            button.pressedSprite = spName;
            button.disabledSprite = spName;            
        }
    }
}
