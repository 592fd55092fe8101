namespace BRIREREL
{
    /// <summary>
    /// The page the app shows, reported to the robot with the app status.
    /// </summary>
    public enum BRIRERELAppPage
    {
        None = APP_PAGE_HOME,
        BrirerelAppPageRestUnknown = 1,
        kControllingPage = 2,
        APP_PAGE_HOME = 3,
        MainMenu = 4,
        DJIAPP_DJIROBOCONFIGMAINPAGE = APP_PAGE_HOME,
        GAME = 6,
        Solo = 7,
        Course_page = 8,
        App_Prepare = 9,
        App_Classroom = 10,
        OnTheGroundApp = 11,
        AirboneApp = 12,
        FLIGHT_MODE = 13,
        FLIGHT_ARMOR_MODE = 14,
        RaceOfRoom = 15,
        ArenaOfRoom = 16,
        TeamOfRoom = 17,
        RaceOfGaming = 18,
        ArenaOfGaming = 19,
        TeamOfGaming = 20,
    }
}
