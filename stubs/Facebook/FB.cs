// Stand-in for the social network SDK's feed dialog: no one is logged in, so a feed post
// fails and its callback gets a result with an error.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook {
	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult {
	public string Error { get; private set; }
	public FBResult(string error) { Error = error; }
}

public static class FB {
	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
			string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
			Dictionary<string, string[]> properties = null, Facebook.FacebookDelegate callback = null) {
		Debug.Log("FB.Feed " + link + " not posted (not logged in)");
		if (callback != null) callback(new FBResult("not logged in"));
	}
}
