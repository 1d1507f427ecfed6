
/*
 * Gives audible and vibration feedback through an IBeeper plugin that Initialise loads. Until that
 * call, or if loading yields null, every method does nothing. The named helpers combine fixed tone
 * and vibration patterns, and most of them go through DensoBeep, which turns duration counts and
 * frequency codes into repeated Beep and pause calls.
 */
namespace DrateVex.Device
{
    internal class Beeper
    {
        private static IBeeper _beeper;
        static internal void Initialise()
        {
            _beeper = DrateVex.Common.PluginHelper.Load<IBeeper>();
        }

        // Method for beeping bad
        internal static void BeepBad()
        {
            Beep(500, 700);
            Vibrate(10);
        }

        // Method for beeping good
        internal static void BeepGood()
        {
            Beep(3500, 400);
        }

        internal static void BeepAttention()
        {
            Beep(2500, 300);
            Vibrate(1);
        }

        internal static void Beep(int frequency, int duration)
        {
            if (_beeper != null)
                _beeper.Beep(frequency, duration);
        }

        internal static void Vibrate(int duration)
        { if (_beeper != null) _beeper.Vibrate(duration); }

        internal static void Sleep(int durationMs)
        {
            if (_beeper != null)
                _beeper.BeepPause(durationMs);
        }

        /// <summary>
        /// Durations are counts of 100 ms, clamped to at most 255, with negatives treated as 1. A
        /// zero on-duration or repetition count plays nothing. Frequency codes 0, 1 and 2 map to
        /// fixed tones, a negative value becomes the same tone as code 2, 3 to 61 play nothing, and
        /// higher values are used as Hz up to 32767. For example, (1, 1, 2, 4500) plays a 100 ms
        /// tone at 4500 Hz twice, and each tone is followed by two 100 ms BeepPause calls.
        /// </summary>
        internal static void DensoBeep(int onduration, int offduration, int repetitioncount,
            int frequency)
        {
            if (onduration < 0) onduration = 1;
            if (onduration > 0xff) onduration = 0xff;
            if (onduration == 0) return;
            
            if (offduration < 0) offduration = 1;
            if (offduration > 0xff) offduration = 0xff;
            
            if (repetitioncount < 0) repetitioncount = 1;
            if (repetitioncount > 0xff) repetitioncount = 0xff;
            if (repetitioncount == 0) return;
            if (frequency < 0) frequency = 2793;
            if (frequency > 0x7fff) frequency = 0x7fff;
            if (frequency == 0) frequency = 698;
            if (frequency == 1) frequency = 1396;
            if (frequency == 2) frequency = 2793;
            if (frequency >= 3 && frequency <= 61) return;

            for (int i = 0; i < repetitioncount; i++)
            {
                Beep(frequency, onduration * 100);
                Sleep(onduration * 100);
                Sleep(offduration * 100);
            }
        }

        internal static void PlayCompletedItem()
        {
            DensoBeep(1, 1, 2, 4500);//'doo doo
            Vibrate(3);
        }

        internal static void PlayCompletedOrder()
        {
            Vibrate(4);
            DensoBeep(2, 1, 2, 3500);//beep beep
        }

        internal static void PlayCartonScanned()
        {
            Vibrate(1);
            DensoBeep(2, 1, 3, 2000);
        }

        internal static void PlayLocationScanned()
        {
            Vibrate(1);
            DensoBeep(1, 1, 2, 2000);//beep beep
        }

        internal static void PlayNeedMoreData()
        {
            Vibrate(1);
            DensoBeep(1, 1, 2, 3000);
        }
    }
}
