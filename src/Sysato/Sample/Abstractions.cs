/*
 * The id generator's contract and the marker of the modules that AddScModule registers.
 */
namespace Sysato.Sample
{
    public interface IIdGenerator
    {
        long GetNext(string key);
    }

    public interface IScModule
    {
    }
}
