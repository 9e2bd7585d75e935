// Stand-in for Spring.Context.IApplicationContext of Spring.NET (Spring.Core is not served by any
// registry): the named objects of an application context, as the UI definitions look them up.
namespace Spring.Context
{
    public interface IApplicationContext
    {
        bool ContainsObject(string name);
        object GetObject(string name);
    }
}
