/*
 * Plays an announcement from recorded clips in a TTS folder beside the application. On first use,
 * every file in that folder is indexed by its name without extension. Speak splits the text at
 * "号到" and segments both halves with WordHelper.SegMM. It keeps only the segments that name a clip
 * and plays those clips in order through a SpeechSynthesizer prompt. Errors are logged, not
 * thrown.
 */
using QueuingSystem.Common.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Speech.Synthesis;

namespace QueuingSystem.Common.Control
{
    /// <summary>
    /// 带换成文字的自定义播放
    /// </summary>
    public class LocalTTSSpeaker
    {
        /// <summary>
        /// Null until the first Speak; after that the folder is never read again, so clips added
        /// later are not seen until restart.
        /// </summary>
        private static Dictionary<string, string> Dicts = null;

        public static void Speak(string words)
        {
            try
            {

                LoadDict();

                LogHelper.Trace("输入：{0}", words);

                // Input must contain "号到"; otherwise indexOf is -1, Substring throws, and the
                // catch logs the error and skips the announcement.
                int indexOf = words.IndexOf("号到");
                string Prefix = null;
                string Suffix = null;
                Prefix = words.Substring(0, indexOf);
                // The suffix keeps "号到" itself: "12号到3号窗口" gives prefix "12" and suffix "号到3号窗口".
                Suffix = words.Substring(indexOf, words.Length - indexOf);

                List<string> pw = Dicts.Keys.ToList();
                List<string> cw = new List<string>();

                // The prefix is segmented against an empty word list and the suffix against the
                // clip names, with different final arguments.
                List<string> p = WordHelper.SegMM(Prefix, ref cw, true, 1);
                List<string> s = WordHelper.SegMM(Suffix, ref pw, true, 10);
                p.AddRange(s);

                LogHelper.Trace("分词结果：{0}", string.Join(",", p));

                List<string> PlayList = new List<string>();
                foreach (var item in p)
                {
                    // Segments with no matching clip are dropped silently, so the spoken result
                    // can be shorter than the text.
                    if (Dicts.ContainsKey(item))
                    {
                        PlayList.Add(Dicts[item]);
                    }
                }

                LogHelper.Trace("朗读结果：{0}", string.Join(",", PlayList));

                playSound(PlayList);

            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// True as soon as the folder exists, even when it holds no clips.
        /// </summary>
        public static bool HasLocalTTS
        {
            get
            {
                if (System.IO.Directory.Exists(TTSFolder))
                {
                    return true;
                }
                return false;
            }
        }

        public static string TTSFolder
        {
            get
            {
                string ttsFolder = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TTS");
                return ttsFolder;
            }
        }

        private static void LoadDict()
        {

            if (Dicts != null)
            {
                return;
            }

            string ttsFolder = TTSFolder;

            System.IO.DirectoryInfo Dir = new System.IO.DirectoryInfo(ttsFolder);
            Dicts = new Dictionary<string, string>();
            foreach (System.IO.FileInfo fi in Dir.GetFiles())
            {
                string name = System.IO.Path.GetFileNameWithoutExtension(fi.Name);
                // When two files share a base name, such as a.wav and a.mp3, the first one
                // GetFiles returns wins.
                if (!Dicts.ContainsKey(name))
                {
                    Dicts.Add(name, fi.FullName);
                }
            }
        }

        private static void playSound(List<string> playList)
        {
            SoundPlayer sd = new SoundPlayer();
            PromptBuilder pb = new PromptBuilder();
            foreach (string wVFile in playList)
            {
                pb.AppendAudio(wVFile);
            }
            SpeechSynthesizer ss = new SpeechSynthesizer();
            ss.Rate = -3;
            ss.Volume = 100;
            // Speak blocks until every appended clip has played, which keeps SpeakControl's worker
            // on one item at a time.
            ss.Speak(pb);
        }
    }
}
