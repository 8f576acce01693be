// Stand-in for the game server: see README.
namespace GameServer { }
