// Stand-in for the analytics plug-in's component (on the "GAv3" object) and its hit builders:
// each hit is logged with Debug.Log, nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public void StartSession() { Debug.Log("Analytics: session started"); }
	public void LogScreen(string title) { Debug.Log("Analytics screen: " + title); }
	public void LogEvent(EventHitBuilder builder) { Debug.Log("Analytics event: " + builder); }
	public void LogItem(ItemHitBuilder builder) { Debug.Log("Analytics item: " + builder); }
}

public class EventHitBuilder {
	string category = "", action = "", label = "";
	public EventHitBuilder SetEventCategory(string value) { category = value; return this; }
	public EventHitBuilder SetEventAction(string value) { action = value; return this; }
	public EventHitBuilder SetEventLabel(string value) { label = value; return this; }
	public override string ToString() { return category + " / " + action + " / " + label; }
}

public class ItemHitBuilder {
	string transactionId = "", name = "", sku = "", currencyCode = "";
	double price;
	long quantity;
	public ItemHitBuilder SetTransactionID(string value) { transactionId = value; return this; }
	public ItemHitBuilder SetName(string value) { name = value; return this; }
	public ItemHitBuilder SetSKU(string value) { sku = value; return this; }
	public ItemHitBuilder SetPrice(double value) { price = value; return this; }
	public ItemHitBuilder SetQuantity(long value) { quantity = value; return this; }
	public ItemHitBuilder SetCurrencyCode(string value) { currencyCode = value; return this; }
	public override string ToString() { return transactionId + " / " + name + " / " + sku + " / " + price + " " + currencyCode + " x" + quantity; }
}
