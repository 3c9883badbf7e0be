// Stand-in for the quiz server and the quiz player / quiz center behind it: the session it serves.
using System;
using System.Collections.Generic;
using System.IO;
using CYTEVIO.DataTypes;
using Newtonsoft.Json;
using QX.Client.Shared;

namespace QuizServer
{
    /// <summary>
    /// One remote's session as a JSON file: who it is (token, name, pin), what it talks to (kind: quizplayer,
    /// quizcenter or local) and what that quiz player or quiz center holds. The stand-in changes it as calls come.
    /// </summary>
    public class Session
    {
        public const string QuizPlayer = "quizplayer";
        public const string QuizCenter = "quizcenter";
        public const string Local = "local";

        public string Token { get; set; }
        public string Name { get; set; }
        public string Pin { get; set; }
        public string Kind { get; set; } = QuizPlayer;
        public bool Headless { get; set; }
        public Question[] Questions { get; set; } = new Question[0];
        public List<Player> Players { get; set; } = new List<Player>();
        public Plugin[] Plugins { get; set; } = new Plugin[0];
        public Jingles Jingles { get; set; }
        public AvailableQuizFile[] QuizFiles { get; set; } = new AvailableQuizFile[0];
        public string[] Zones { get; set; } = new string[0];
        public int AgreeDisagreeTimeoutSec { get; set; } = 5;

        /// <summary>
        /// The current question, 0-based.
        /// </summary>
        [JsonIgnore]
        public int CurrentQuestion { get; set; }

        /// <summary>
        /// Set when the quiz center has started the quiz player; a registration then gets the quiz player's welcome.
        /// </summary>
        [JsonIgnore]
        public bool QuizPlayerRunning { get; set; }

        public static Session Load(string path)
        {
            return FromJson(File.ReadAllText(path));
        }

        public static Session FromJson(string json)
        {
            Session session = JsonConvert.DeserializeObject<Session>(json);
            foreach (Player player in session.Players)
            {
                player.Id = player.Id == Guid.Empty ? Guid.NewGuid() : player.Id;
            }

            return session;
        }
    }
}
