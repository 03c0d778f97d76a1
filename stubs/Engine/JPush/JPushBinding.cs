// Stand-in for the JPush push-notification SDK (namespace JPush): registers nothing; the registration id is empty.
namespace JPush
{
    public static class JPushBinding
    {
        public static void initJPush(string gameObject, string func) { }
        public static string getRegistrationId() { return string.Empty; }
    }
}
