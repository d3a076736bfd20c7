// Stand-in for the game's server: the social requests (answered here; none yet).
using System.Net;

namespace Server
{
	public partial class GameServer
	{
		bool Handle(HttpListenerContext context)
		{
			return false;
		}
	}
}
