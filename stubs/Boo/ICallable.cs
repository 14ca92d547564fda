// Stand-in for the Boo runtime library (Boo.Lang): the callable that reward callbacks are given as.
namespace Boo.Lang
{
    public interface ICallable
    {
        object Call(object[] args);
    }
}

// Declared so that "using Boo.Lang.Runtime;" compiles; nothing of it is called.
namespace Boo.Lang.Runtime
{
}
