namespace Game
{
    /// <summary>
    /// Screen view tags, as given to [ScreenView]; the launcher opens Main, the start screen.
    /// </summary>
    public enum ScreenViewEnum
    {
        Main = 0,
        GameMain = 1,
    }
}
