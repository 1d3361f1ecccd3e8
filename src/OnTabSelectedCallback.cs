/// <summary>
/// Implemented by anything that must be told which tab, by name, was selected.
/// </summary>
public interface OnTabSelectedCallback {
	void onTabSelected(string tabName);
}
