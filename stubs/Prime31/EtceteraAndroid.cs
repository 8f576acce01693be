// Stand-in for Prime31's Etcetera Android plugin: there is no gallery; the picture stays where it was saved.
public class EtceteraAndroid
{
    public static bool saveImageToGallery(string pathToPhoto, string title)
    {
        return System.IO.File.Exists(pathToPhoto);
    }
}
