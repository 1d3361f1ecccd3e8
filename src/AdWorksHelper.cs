/// <summary>
/// Provides one static method, registerReciever, which takes no arguments and performs no action.
/// </summary>
public class AdWorksHelper
{
	public static void registerReciever ()
	{
	}
}
