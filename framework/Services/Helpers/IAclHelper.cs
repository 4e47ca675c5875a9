/*
 * Holds an empty interface and class that the framework's base registrar maps to each other.
 */
namespace ObneRia.Nop.Services.Helpers
{
    public interface IAclHelper
    {
    }

    public class AclHelper : IAclHelper
    {
    }
}
