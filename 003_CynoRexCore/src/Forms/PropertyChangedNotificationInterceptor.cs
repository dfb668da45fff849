using System;
using Egg.Forms.Shared.Plugins;
using Xamarin.Forms;

namespace CynoRex.Core.Forms
{
    /// <summary>
    /// PropertyChanged.Fody picks up a static class with this name and routes every woven property
    /// notification through Intercept.
    /// </summary>
    public static class PropertyChangedNotificationInterceptor
    {
        //
        // Summary:
        //     Intercept the PropertyChangedEvent for this object,
        //     enabling us to override
        //     how the event is dispatched.
        //
        // Parameters:
        //   target:
        //     The object raising the event
        //
        //   onPropertyChangedAction:
        //     Action that raises PropertyChanged
        //
        //   propertyName:
        //     The name of the changed property
        public static void Intercept(object target,
            Action onPropertyChangedAction, string propertyName)
        {
            // Raises the event directly on the calling thread, without UI-thread marshalling.
            onPropertyChangedAction();
        }

        #region " ** Logging ** "

        private static readonly ILogger Logger = DependencyService.Get<ILogger>();

        #endregion
    }
}
