/*
 * Declares a public class User with no members yet.
 */
namespace FaceCompare
{
    public class User
    {
    }

}
