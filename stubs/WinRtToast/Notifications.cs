// Stand-in for WinRT's Windows.UI.Notifications and Windows.Foundation (Windows.winmd), only the
// members the toast process calls. Templates are the toast XML the platform gives; there is no
// action center here, so a notifier shows a toast by writing its application id and XML to the
// console, and no toast is ever activated, dismissed or failed by a user.
using System;
using Windows.Data.Xml.Dom;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.UI.Notifications
{
    using Windows.Foundation;

    public enum ToastTemplateType
    {
        ToastText01 = 4
    }

    public static class ToastNotificationManager
    {
        /// <summary>
        /// The template's XML as the platform gives it, with empty text elements to fill.
        /// </summary>
        public static XmlDocument GetTemplateContent(ToastTemplateType type)
        {
            var document = new XmlDocument();
            document.LoadXml(string.Format("<toast><visual><binding template=\"{0}\"><text id=\"1\"></text></binding></visual></toast>", type));
            return document;
        }

        public static ToastNotifier CreateToastNotifier(string applicationId)
        {
            return new ToastNotifier(applicationId);
        }
    }

    public sealed class ToastNotifier
    {
        private readonly string _applicationId;

        internal ToastNotifier(string applicationId)
        {
            _applicationId = applicationId;
        }

        public void Show(ToastNotification notification)
        {
            Console.WriteLine("{0}: {1}", _applicationId, notification.Content.GetXml());
        }
    }

    public sealed class ToastNotification
    {
        public ToastNotification(XmlDocument content)
        {
            Content = content;
        }

        public XmlDocument Content { get; private set; }

        public event TypedEventHandler<ToastNotification, object> Activated;

        public event TypedEventHandler<ToastNotification, ToastDismissedEventArgs> Dismissed;

        public event TypedEventHandler<ToastNotification, ToastFailedEventArgs> Failed;
    }

    public sealed class ToastDismissedEventArgs
    {
    }

    public sealed class ToastFailedEventArgs
    {
        public Exception ErrorCode { get; internal set; }
    }
}
