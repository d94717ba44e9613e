using ETModel;
using Xunit;

public class RoomTests
{
    [Fact]
    public void TwoPlayersEnterOneRoomOnTheReadyMap()
    {
        World.Boot();
        using (var bot = new Bot())
        {
            World.EnterRoom(bot);
            Gamer me = ETModel.Game.Scene.GetComponent<GamerComponent>().myGamer;
            Assert.Equal(0, me.RoomID);
        }
    }
}
