using UnityEngine;
using Xunit;

namespace Tests
{
    public class FlightTests : Game
    {
        [Fact]
        public void GateStartCompletesOnTheGroundWithEnginesOffAndGearDown()
        {
            Aerodynamics aircraft = Fly("SceneAthens", StartMode.Gate);

            Assert.Equal(GlobalSettings.LGAV.GateStartPosition.x, aircraft.transform.position.x, 1);
            Assert.True(aircraft.isPlaneTouchingGround());
            Assert.False(Find<ENG_handler>().ENG);
            Assert.True(Find<LandingGear>().isGearDown());
            Assert.False(Find<Avionics>().isBAT_On());
            Assert.Null(Obj("Canvas_Monitors"));
            AssertNoException();
        }
    }
}
