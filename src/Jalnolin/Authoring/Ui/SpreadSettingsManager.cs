/*
 * Applies background and font settings to the spread on this object. A ChangePageBackground
 * message starts a chain: the page selector opens for the spread's data, the chosen page's current
 * background opens in the tinted image selector, and the result goes to changePageBackground.
 * Book-wide background and font changes arrive as messages and become the spread's defaults.
 */
using UnityEngine;
using Prime31.MessageKitLite;
using Jalnolin.Framework;

namespace Jalnolin.Authoring.Ui {
    [RequireComponent(typeof(Spread))]
    public class SpreadSettingsManager : MonoBehaviour, IMessageReceiver<BackgroundSettings?>, IMessageReceiver<Framework.FontStyle>, IMessageReceiver {
        [SerializeField] private PageSelector pageSelector;
        [SerializeField] private ImageSelector imageSelector;
        private Spread spread;

        public void Awake() {
            spread = this.GetComponent<Spread>();
            this.AddObserver<BackgroundSettings?>(Events.BookBackgroundChanged);
            this.AddObserver<Framework.FontStyle>(Events.BookFontStyleChanged);
            this.Observe(Events.ChangePageBackground);
        }

        private void OnDestroy() {
            this.RemoveObserver<BackgroundSettings?>(Events.BookBackgroundChanged);
            this.RemoveObserver<Framework.FontStyle>(Events.BookFontStyleChanged);
            this.StopObserving(Events.ChangePageBackground);
        }

        private void openPageSelector() {
            pageSelector.Open(spread.Data, openImageSelector);
        }

        private void openImageSelector(Framework.Page pageData) {
            BackgroundSettings? settings = null;
            // Page settings are optional. A page without them opens the selector with no starting
            // background.
            if (pageData.Settings.HasValue) settings = pageData.Settings.Value.Background;
            imageSelector.OpenWithTint(settings, (newBackground) => changePageBackground(pageData, newBackground));
        }

        private void changePageBackground(Framework.Page pageData, BackgroundSettings? newSettings) {
            // A background is stored only for the left page of a back-cover spread or the right
            // page of a front-cover spread. For any other page nothing is assigned.
            if (spread.Data.Type.HasFlag(Framework.Spread.Types.BackCover) && pageData == spread.Data.LeftPage)
                spread.LeftPageBackgroundSettings = newSettings;
            else if (spread.Data.Type.HasFlag(Framework.Spread.Types.FrontCover) && pageData == spread.Data.RightPage)
                spread.RightPageBackgroundSettings = newSettings;
            // Posted after either branch, and also when neither branch assigned anything.
            this.PostMessage(Events.PageBackgroundChanged);
        }

        private void changeDefaultBackground(BackgroundSettings? settings) {
            // The settings are copied into a local value, changed, and assigned back. This is
            // needed because setting Background on the value returned by the property would leave
            // the spread unchanged, and the assignment also runs the property's setter.
            PageSettings tmp = spread.DefaultPageSettings;
            tmp.Background = settings;
            spread.DefaultPageSettings = tmp;
        }

        private void changeDefaultFontStyle(Framework.FontStyle style) {
            spread.DefaultFontSettings = style;
        }

        public void onMessageReceived(int messageType, BackgroundSettings? payload) {
            if (messageType == (int)Events.BookBackgroundChanged) changeDefaultBackground(payload);
        }
        public void onMessageReceived(int messageType) {
            if (messageType == (int)Events.ChangePageBackground) openPageSelector();
        }
        public void onMessageReceived(int messageType, Framework.FontStyle payload) {
            if (messageType == (int)Events.BookFontStyleChanged) changeDefaultFontStyle(payload);
        }
    }
}
