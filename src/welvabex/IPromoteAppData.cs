/*
 * A promoted app entry: title, description, position, icon URL and path, and open.
 */
namespace welvabex
{
    public interface IPromoteAppData
    {
        string getTitle();

        string getDesc();

        string getPosition();

        string getIconUrl();

        string getIconPath();

        bool open();
    }
}
