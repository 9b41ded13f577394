// Stand-in for Prime31's AndroidNotificationConfiguration.
namespace Prime31
{
    public class AndroidNotificationConfiguration
    {
        public long secondsFromNow;
        public string title;
        public string subtitle;
        public string tickerText;
        public string extraData = string.Empty;
        public bool sound = true;
        public bool vibrate = true;

        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            this.secondsFromNow = secondsFromNow;
            this.title = title;
            this.subtitle = subtitle;
            this.tickerText = tickerText;
        }

        internal AndroidNotificationConfiguration Copy()
        {
            return (AndroidNotificationConfiguration)MemberwiseClone();
        }
    }
}
