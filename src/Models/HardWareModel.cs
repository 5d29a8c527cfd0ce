/*
 * Declares an empty internal model class that has no members.
 */
namespace Miteren.Models
{
    internal class HardWareModel
    {
    }
}
