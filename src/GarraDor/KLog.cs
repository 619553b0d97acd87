/*
 * Static logging helpers that print each message to Godot's output with its channel in brackets,
 * after filling in format placeholders. Errors get an extra marker and are printed to both the
 * normal and error outputs. AssertNotNull reports a null object as an error on the given channel
 * and returns whether the object was non-null.
 */
using Godot;
using System.Runtime.CompilerServices;
using System.Text;

namespace GarraDor
{
	public static class KLog
	{
		public static void Log ( string inLogChannel, string inMessage, params object[] inFormatArgs )
		{
			Log( true, inLogChannel, inMessage, inFormatArgs );
		}

		public static void Log ( bool inCondition, string inLogChannel, string inMessage, params object[] inFormatArgs )
		{
			if ( inCondition )
				GD.Print( BuildMessageWithChannel( false, inLogChannel, inMessage, inFormatArgs ) );
		}

		public static void Error ( string inLogChannel, string inMessage, params object[] inFormatArgs )
		{
			Error( true, inLogChannel, inMessage, inFormatArgs );
		}

		public static void Error ( bool inCondition, string inLogChannel, string inMessage, params object[] inFormatArgs )
		{
			if ( inCondition )
			{
				string channelMessage = BuildMessageWithChannel( true, inLogChannel, inMessage, inFormatArgs );

				// Need to print it once normally and once as an error to be visible both in the console and the error tab
				GD.Print( channelMessage );
				GD.PrintErr( channelMessage );
			}
		}

		private static string BuildMessageWithChannel ( bool isError, string inLogChannel, string inMessage, params object[] inFormatArgs )
		{
			StringBuilder messageBuilder = new StringBuilder();

			if ( isError ) messageBuilder.Append( "### ERROR ### " );
			messageBuilder.Append( "[" ).Append( inLogChannel ).Append( "] " );

			// AppendFormat fills {0}, {1} and so on from inFormatArgs, so literal braces in
			// inMessage must be doubled; for example, channel "Net", message "got {0}" and
			// argument 5 give "[Net] got 5".
			messageBuilder.AppendFormat( inMessage, inFormatArgs );

			return messageBuilder.ToString();
		}

		public static bool AssertNotNull ( object inObject, string inLogChannel, string inErrorMessage )
		{
			if ( inObject != null )
			{
				return true;
			}
			else
			{
				KLog.Error( inLogChannel, inErrorMessage );
				return false;
			}
		}
	}
}
