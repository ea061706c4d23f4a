/*
 * Type-keyed object registry. Subclasses fill the Hashtable in Init, which the constructor calls
 * only after creating the table, and callers read entries back with Get.
 */
using jalriNor;
using jalriNor.Cs;

public abstract class AbsLegion<T> : Singleton<T> where T : AbsLegion<T>
{
		public System.Collections.Hashtable members;

		protected AbsLegion ()
		{
				members = new System.Collections.Hashtable ();
				Init ();
	
		}

		protected abstract void Init ();
		
		public virtual TType Get<TType> ()
		{
				return (TType)members [(typeof(TType))];
		}

		public virtual void Register<TType, TInstance> (TInstance t)
		{
				members [(typeof(TType))] = t;
		}

		public virtual void Unregister<TType> ()
		{	
				members.Remove (typeof(TType));
		}
}
