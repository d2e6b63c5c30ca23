using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

namespace Mivarel.Tests
{
    public class StartScreenTests
    {
        public StartScreenTests()
        {
            EngineHost.Reset();
        }

        [Fact]
        public void StateSelectionWrapsBothWays()
        {
            var flags = new List<GameObject> { new GameObject("Texas"), new GameObject("Ohio"), new GameObject("Utah") };
            var text = TestScene.Make<TextMeshProUGUI>("StateName");
            var changer = TestScene.Make<StateChanger>("StateScreen", s => { s.StateFlag = flags; s.stateNameTxt = text; });

            Assert.True(flags[0].activeSelf);
            Assert.Equal("TEXAS", Globals.stateName);

            changer.LeftKeyPressed();
            Assert.True(flags[2].activeSelf);
            Assert.False(flags[0].activeSelf);
            Assert.Equal("UTAH", Globals.stateName);

            changer.RightKeyPressed();
            Assert.True(flags[0].activeSelf);
            Assert.Equal("TEXAS", text.text);

            changer.RightKeyPressed();
            Assert.Equal("OHIO", Globals.stateName);
        }
    }
}
