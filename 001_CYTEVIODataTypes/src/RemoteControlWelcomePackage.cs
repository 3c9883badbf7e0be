/*
 * Holds a secret token, a pin, question and plugin XML text, the current question index, sound-pad
 * jingles and a headless flag.
 */
namespace CYTEVIO.DataTypes
{
	public class RemoteControlWelcomePackage
	{
		public string SecretToken { get; set; }
		public string Pin { get; set; }
		public string QuestionsXml { get; set; }
		public string PluginsXml { get; set; }
		public int CurrentQuestionIndex { get; set; }
		public Jingles SoundPadJingles { get; set; }
		public bool IsHeadless { get; set; }
	}
}
