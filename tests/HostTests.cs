using Jalnolin.Common;
using Prime31.MessageKitLite;
using UnityEngine;
using Xunit;

namespace Jalnolin.Tests
{
    public class HostTests
    {
        [Fact]
        public void FullscreenTogglesWithoutPayloadAndFollowsABool()
        {
            TestHost.Start();
            Screen.fullScreen = false;
            MessageKitLite.Post((int)Events.ToggleFullscreen);
            Assert.True(Screen.fullScreen);
            MessageKitLite.Post((int)Events.ToggleFullscreen);
            Assert.False(Screen.fullScreen);
            MessageKitLite<bool>.Post((int)Events.ToggleFullscreen, true);
            MessageKitLite<bool>.Post((int)Events.ToggleFullscreen, true);
            Assert.True(Screen.fullScreen);
        }

        [Fact]
        public void ErrorDialogShowsTheTextAndDismissalRunsTheCallback()
        {
            var host = TestHost.Start();
            var poster = new GameObject("poster");
            int dismissed = 0;
            poster.ShowErrorDialog("Something broke", () => dismissed++);
            EngineHost.Frame();
            Assert.True(TestHost.Open("Persistent/ErrorDialog"));
            Assert.Equal("Something broke", TestHost.Text("Persistent/ErrorDialog/message"));

            host.Input("click Persistent/ErrorDialog/cancelButton");
            Assert.False(TestHost.Open("Persistent/ErrorDialog"));
            Assert.Equal(1, dismissed);

            poster.ShowErrorDialog("");
            Assert.True(TestHost.Open("Persistent/ErrorDialog"));
            Assert.Equal("", TestHost.Text("Persistent/ErrorDialog/message"));
            host.Input("click Persistent/ErrorDialog/cancelButton");
            Assert.False(TestHost.Open("Persistent/ErrorDialog"));
        }

        [Fact]
        public void YesNoDialogRunsTheChosenButtonsCallback()
        {
            var host = TestHost.Start();
            var poster = new GameObject("poster");
            string chosen = null;
            poster.ShowYesNoDialog("Quit?", () => chosen = "yes", () => chosen = "no");
            Assert.True(TestHost.Open("Persistent/AlertDialog"));
            host.Input("click Persistent/AlertDialog/cancelButton");
            Assert.Equal("no", chosen);
            Assert.False(TestHost.Open("Persistent/AlertDialog"));

            poster.ShowYesNoDialog("Quit?", () => chosen = "yes", () => chosen = "no");
            host.Input("click Persistent/AlertDialog/okButton");
            Assert.Equal("yes", chosen);
        }
    }
}
