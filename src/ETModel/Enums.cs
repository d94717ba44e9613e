namespace ETModel
{
    // The map kinds. The ints are those of MapType in config/ClientConfig/1.19/MapConfig_1.txt.
    public enum MapType
    {
        Ready = 0,
        Common = 1,
        Connect = 2,
        CountDown = 3,
        ForestFlight = 4,
        Tetris = 5,
        Bullet = 6,
        GravityGun = 7,
        None = 8,
    }

    // Kept as an int in PlayerPrefs (LocalDB "CONTROLLERMODE_").
    public enum ControllerMode
    {
        Default = 0,
        SliderStatic = 1,
        Button_Left = 2,
        RemoteSensing = 3,
    }

    // The buttons of UIMessageBox.
    public enum MessageType
    {
        OK = 0,
        OK_CANCEL = 1,
    }

    // UIColorSelect: normal (0) can be picked, every other state cannot.
    public enum ColorState
    {
        normal = 0,
        Lock = 1,
        self_select = 2,
        other_select = 3,
    }

    // The free colour class is named both Default and Normal (0); a locked class is non-zero.
    public enum ColorType
    {
        Default = 0,
        Normal = 0,
        Locked = 1,
    }

    // FallDrownRed is sent as a broadcast Type: 27 in the broadcast table, clear of every other number.
    public enum TrafficLightType
    {
        FallDrownRed = 27,
    }

    // IParams[0] of the BoxHorizontal/BoxVertical broadcasts.
    public enum BoxAction
    {
        Push2Actor = 0,
        Stop2Pull = 1,
    }
}
