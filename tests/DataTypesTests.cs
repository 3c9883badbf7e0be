/*
 * These tests check the JSON wire form of the shared data types, and UniColor's arithmetic and
 * equality. RoundTrip serializes a value once. It parses that text so the tests can check key
 * names and value forms, and deserializes the same text back so they can check what is read.
 */
using System;
using System.Collections.Generic;
using CYTEVIO.DataTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class DataTypesTests
    {
        /// <summary>
        /// Both results come from one serialized text, so the keys that are checked and the values
        /// read back always agree.
        /// </summary>
        private static (JObject json, T back) RoundTrip<T>(T value)
        {
            var text = JsonConvert.SerializeObject(value);
            return (JObject.Parse(text), JsonConvert.DeserializeObject<T>(text));
        }

        [Fact]
        public void MessagesGoOnTheWireUnderTheirShortKeysAndReadBack()
        {
            var jingles = new Jingles
            {
                Nodes = new[]
                {
                    new JingleNode
                    {
                        Type = JingleNode.NodeType.Folder, Name = "Intro",
                        Children = new[] { new JingleNode { Type = JingleNode.NodeType.File, Name = "Start", Path = "intro/start.mp3" } },
                    },
                },
            };
            var (json, back) = RoundTrip(jingles);
            // The nodes sit under "n", children under "c" and the path under "p". The enum is
            // written as a number, so Folder is 1 under "t".
            Assert.Equal(1, (int)json["n"][0]["t"]);
            Assert.Equal("intro/start.mp3", (string)json["n"][0]["c"][0]["p"]);
            Assert.Equal("Start", back.Nodes[0].Children[0].Name);
            Assert.Equal(JingleNode.NodeType.File, back.Nodes[0].Children[0].Type);

            var (noVote, noVoteBack) = RoundTrip(new AgreeOrDisagreeResult { Keypad = 3, Agree = null });
            // A null Agree is written as an explicit JSON null under "a" and reads back as null. A
            // false Agree stays false, so no vote and disagree do not mix.
            Assert.Equal(JTokenType.Null, noVote["a"].Type);
            Assert.Null(noVoteBack.Agree);
            Assert.False(RoundTrip(new AgreeOrDisagreeResult { Keypad = 3, Agree = false }).back.Agree);

            var id = Guid.NewGuid();
            var (judgement, judgementBack) = RoundTrip(new Judgement
            {
                Answer = "B", Identity = id, EndTime = 9,
                DeviceJudgement = new Dictionary<int, bool> { [1] = true, [2] = false },
            });
            // Integer dictionary keys become JSON property names, so keypad 1 is the key "1".
            Assert.True((bool)judgement["j"]["1"]);
            Assert.Equal(id, judgementBack.Identity);
            Assert.False(judgementBack.DeviceJudgement[2]);

            var (registration, registrationBack) = RoundTrip(new KeypadRegistration { Pin = "1234", NickName = "Ann", ClientType = KeypadRegistration.Client.App });
            // The client type is written as a number (App is 2) under "c", and the nickname goes
            // under "nn".
            Assert.Equal(2, (int)registration["c"]);
            Assert.Equal("Ann", (string)registration["nn"]);
            Assert.Equal(KeypadRegistration.Client.App, registrationBack.ClientType);

            var (sound, soundBack) = RoundTrip(new SoundRequest { Command = SoundRequest.SoundCommand.Pause, SoundData = new byte[] { 1, 2, 255 } });
            // Command keeps its full property name, with Pause written as 2. The byte array is
            // written as Base64: bytes 1, 2, 255 give "AQL/".
            Assert.Equal(2, (int)sound["Command"]);
            Assert.Equal("AQL/", (string)sound["sd"]);
            Assert.Equal(new byte[] { 1, 2, 255 }, soundBack.SoundData);

            var (group, groupBack) = RoundTrip(new Group { Name = "Reds" });
            Assert.Equal("Reds", (string)group["Name"]);
            Assert.Equal("Reds", groupBack.Name);

            var (tick, tickBack) = RoundTrip(new CountdownTick { TimeLeftMs = 1500, Points = 40 });
            // TimeLeftMs goes under the short key "t"; Group's Name above keeps its full name.
            Assert.Equal(1500, (int)tick["t"]);
            Assert.Equal(40, tickBack.Points);
        }

        [Fact]
        public void FromRgbaScalesFloatsAndClamps()
        {
            // Each float is scaled by 255, and the alpha is 255 when none is given. 0.5 gives 128.
            // Values outside 0 to 1 clamp: 1.5 and 3 give 255, -0.5 and -1 give 0.
            Assert.Equal(new UniColor(0, 128, 255, 255), UniColor.FromRgba(0f, 0.5f, 1.0f));
            Assert.Equal(new UniColor(255, 0, 255, 0), UniColor.FromRgba(1.5f, -0.5f, 3f, -1f));
        }

        [Fact]
        public void PackedRgbaEqualityAndHash()
        {
            // R sits in the low byte and A in the high byte: (1, 2, 3, 4) packs to 0x04030201. Red
            // packs to 0xFF0000FF, which is negative as an int, hence unchecked.
            Assert.Equal(unchecked((int)0xFF0000FF), UniColor.Red.PackedRgba);
            Assert.Equal(0x04030201, new UniColor(1, 2, 3, 4).PackedRgba);
            Assert.NotEqual(UniColor.Black, UniColor.Transparent);
            Assert.True(UniColor.Black != UniColor.Transparent);
            var a = new UniColor(10, 20, 30);
            // The two-argument constructor replaces alpha 7 with 255, so this matches (10, 20,
            // 30), whose alpha is 255. Equal colours must give equal hashes, and Equals with a
            // non-colour gives false rather than throwing.
            var b = new UniColor(new UniColor(10, 20, 30, 7), 255);
            Assert.True(a == b);
            Assert.True(a.Equals((object)b));
            Assert.False(a.Equals("not a colour"));
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
        }
    }
}
