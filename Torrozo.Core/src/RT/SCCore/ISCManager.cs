/*
 * What the SC facade asks of the configuration manager.
 */
namespace Torrozo.Core.RT.SCCore
{
    public interface ISCManager
    {
        T GetItem<T>(string name) where T : class;
        SCString GetStringItem(string name);
        object GetItemValue(string name);
        void SetItemValue(string name, object value);
    }
}
