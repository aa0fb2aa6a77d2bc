// Stand-in for the iOS SDK's GKAPI class: the project id it would read from the SDK's settings.
public static class GKAPI
{
    public static string projectId = "";
}
