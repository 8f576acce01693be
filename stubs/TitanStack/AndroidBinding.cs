// Stand-in for the TitanStack Android push library binding: there is no library to resume.
namespace TitanStack
{
    public class AndroidBinding
    {
        public static void ResumeLibrary()
        {
        }
    }
}
