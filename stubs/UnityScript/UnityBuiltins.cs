// Stand-in for the UnityScript runtime library (UnityScript.Lang): its builtin functions.
namespace UnityScript.Lang
{
    public static class UnityBuiltins
    {
        public static int parseInt(string value)
        {
            return int.Parse(value.Trim());
        }
    }
}
