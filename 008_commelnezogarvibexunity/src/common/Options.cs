/*
 * Stores three on/off settings (background music, simple sound, vibration) as 1 or 0 integers in
 * LocalStorage under fixed keys. Each getter defaults to on when nothing is stored and treats any
 * value other than 1 as off. Each setter passes true as the third argument.
 */
namespace com.melnezo.garvibex.unity.common
{
    public class Options
    {
        public static bool isBGMusicOn()
        {
            bool boohOn = LocalStorage.GetInt32("LSO_BGMusic", 1) == 1;

            return boohOn;
        }

        public static void setBGMusicOnOff(bool bIsOn)
        {
            LocalStorage.SetInt32("LSO_BGMusic", bIsOn ? 1 : 0, true);
        }

        public static bool isSimpleSoundOn()
        {
            bool boohOn = LocalStorage.GetInt32("LSO_SSound", 1) == 1;

            return boohOn;
        }

        public static void setSimpleSoundOnOff(bool bIsOn)
        {
            LocalStorage.SetInt32("LSO_SSound", bIsOn ? 1 : 0, true);
        }

        public static bool isVibrationOn()
        {
            return LocalStorage.GetInt32("LSO_V", 1) == 1;
        }

        public static void setVibrationOnOff(bool vibrationOn)
        {
            LocalStorage.SetInt32("LSO_V", vibrationOn ? 1 : 0, true);
        }
    }
}
