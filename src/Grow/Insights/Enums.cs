/*
 * Enumerates the four six-hour quarters of a day and a fixed list of game genres.
 */
namespace Grow.Insights
{
	public enum DayQuarter
	{
		/// <summary>
		/// These names start with an underscore because a C# identifier cannot begin with a digit.
		/// </summary>
		_12am_6am,
		_6am_12pm,
		_12pm_6pm,
		_6pm_12am
	}

	public enum Genre
	{
		Action,
		Adventure,
		Arcade,
		Board,
		Card,
		Casino,
		Casual,
		Educational,
		Family,
		Music,
		Puzzle,
		Racing,
		Role_Playing,
		Simulation,
		Sports,
		Strategy,
		Trivia,
		Word		
	}
}
