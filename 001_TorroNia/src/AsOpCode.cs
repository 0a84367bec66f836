/*
 * Operation codes numbered 0 to 2: error, login and choosing a game server.
 */
namespace TorroNia
{
    public enum AsOpCode
    {
        Error = 0,
        Login = 1,
        Chose_game_server = 2,
    }
}
