namespace Evlalin.Main
{
	/// <summary>
	/// Callback signatures; each handler receives a single args object.
	/// </summary>
	public delegate void MessageEvent(MessageArgs msgArgs);
	public delegate void UpdateEvent(UpdateArgs updateArgs);
}
