// Stand-in of the phone's gallery (a device, not rebuilt): hands back the path of the picture that the
// player chose, once; with nothing chosen it hands back null, as when the player cancels.
using System;

public static class PhoneGallery
{
    public static string chosenPath;

    public static void PickImage(Action<string> callback)
    {
        string path = chosenPath;
        chosenPath = null;
        callback(path);
    }
}
