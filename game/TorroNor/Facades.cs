using UnityEngine;

namespace TorroNor
{
/// <summary>
/// Typed access to the facades held by the FacadeManager, used via Facades&lt;T&gt;.Instance
/// </summary>
public class Facades<T> where T : class
{
	public static T Instance
	{
		get 
		{
			// Looks up the facade stored by type on the manager's value; returns whatever was
			// registered for T.
			return FacadeManager.Instance.Value.GetValue<T>();
		}
	}
	
	/// <summary>
	/// Registers a facade instance on the FacadeManager under its type
	/// </summary>
	/// <param name="instance"></param>
	public static void Register(T instance)
	{
        // A null instance is logged but still stored, overwriting any earlier registration.
        if (instance == null)
        {
            Debug.LogError(typeof(T).Name + " is null when registering");
        }

        FacadeManager.Instance.Value.SetValue<T>(instance);
	}
}
}
