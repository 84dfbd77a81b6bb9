namespace TorroNor
{
	/// <summary>
	/// Per-frame input hook: KickStart.Update calls update once a frame. Nothing reads controls
	/// from it, so it keeps no state.
	/// </summary>
	public class Controls
	{
		private static Controls instance;

		public static Controls Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new Controls();
				}
				return instance;
			}
		}

		public void update()
		{
		}
	}
}
