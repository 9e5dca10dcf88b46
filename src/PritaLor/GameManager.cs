/*
 * Persistent root object: the first GameManager survives scene loads and starts the music, and
 * later copies are destroyed. Start also grants a one-time 5000-coin bonus to returning players.
 */
using UnityEngine;

namespace PritaLor
{
    public class GameManager : MonoBehaviour
    {
        public static GameManager gm;
        public bool cheatMode;
        public bool pauseMode;

        public GameMode gameMode;

        SoundManager soundManager;
        static bool musicPlaying;

        void Awake()
        {
            if (gm == null)
            {
                gm = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            soundManager = SoundManager.Instance;

            // musicPlaying is static, so the music is started at most once per run, even if Start
            // runs again.
            if (!musicPlaying)
            {
                soundManager.PlayMusic("music");
                musicPlaying = true;
            }

            if (!PersistentDataManager.Instance.version_2_0_0)
            {
                // Only saves with timesLaunched above 1 get the coins. The flag is then saved, so
                // the grant never repeats.
                if (PersistentDataManager.Instance.timesLaunched > 1)
                    PersistentDataManager.Instance.coinCount += 5000;

                PersistentDataManager.Instance.version_2_0_0 = true;
                PersistentDataManager.Instance.Save();
            }
        }
    }

    public enum GameMode
    {
        Normal
    }
}
