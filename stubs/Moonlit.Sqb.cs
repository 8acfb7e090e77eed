/*
 * Stand-in for the Moonlit framework's Sqb payment client: this project calls none of its members.
 */
namespace Moonlit.Sqb
{
    public class SqbClient
    {
    }
}
