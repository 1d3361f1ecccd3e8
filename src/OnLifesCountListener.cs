/// <summary>
/// Notified of a timer loop's start, each tick's seconds left, its end, and changes to the lives
/// count.
/// </summary>
public interface OnLifesCountListener {
	 void timeLoopStart();
	 void timeTick(int secondsLeft);
	 void lifeAdded(object lifesCount);
	 void timeLoopEnd();
	 void lifesCountChange();
	 void updateLifesCount();
}
