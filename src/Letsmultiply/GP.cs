/*
 * Holds two constant strings: a leaderboard identifier and the application package name.
 */
namespace Letsmultiply
{
	public static class GP
	{
		public const string leaderboard_rating_players = "LEADERBOARD_RATING_PLAYERS_ID";

		public const string package_name = "com.Ralvidor.Letsmultiply";
	}
}
