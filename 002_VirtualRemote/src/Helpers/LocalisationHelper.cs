/*
 * Turns a Question.SlideType into its display text for the current locale by looking up one string
 * resource per slide type through the given context.
 */
using System;
using Android.Content;
using static QX.Client.Shared.Question;

namespace VirtualRemote.Helpers
{
	static class LocalisationHelper
	{
		public static string LocalisedSlideType(Context context, SlideType slideType)
		{
			switch (slideType)
			{
				// None has no label, so callers get an empty string without any resource lookup.
				case SlideType.None:
					return string.Empty;

				case SlideType.ElenenPlus:
					return context.Resources.GetString(Resource.String.SlideTypeElenenPlus);

				case SlideType.MillionnaireExtra:
					return context.Resources.GetString(Resource.String.SlideTypeMillionnaireExtra);

				case SlideType.HeadsUp:
					return context.Resources.GetString(Resource.String.SlideTypeHeadsUp);

				case SlideType.PointsFor:
					return context.Resources.GetString(Resource.String.SlideTypePointsFor);

				case SlideType.PointsTo:
					return context.Resources.GetString(Resource.String.SlideTypePointsTo);

				case SlideType.Match:
					return context.Resources.GetString(Resource.String.SlideTypeMatch);

				case SlideType.FinalRoundQuestion:
					return context.Resources.GetString(Resource.String.SlideTypeFinalRoundQuestion);

				case SlideType.Pass:
					return context.Resources.GetString(Resource.String.SlideTypePass);

				case SlideType.FreezeFrame:
					return context.Resources.GetString(Resource.String.SlideTypeFreezeFrame);

				case SlideType.Steal:
					return context.Resources.GetString(Resource.String.SlideTypeSteal);

				case SlideType.GoForAll:
					return context.Resources.GetString(Resource.String.SlideTypeGoForAll);

				case SlideType.SheepsAreMiles:
					return context.Resources.GetString(Resource.String.SlideTypeSheepsAreMiles);
			}

			// Any value the switch does not list, such as an integer cast to SlideType, also
			// yields an empty string instead of throwing.
			return string.Empty;
		}
	}
}
