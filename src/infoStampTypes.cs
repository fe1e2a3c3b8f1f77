/*
 * Holds human-readable labels for photo and file details as public static strings, which are not
 * constants and can be reassigned at run time.
 */
namespace FrameSize
{
	public class infoStampTypes
	{
		public static string dateTaken = "Date Taken";
		public static string timeTaken = "Time Taken";
		public static string fileName = "File Name";
		public static string pictureTitle = "Picture Title";
		public static string cameraMake = "Camera Make";
		public static string cameraModel = "Camera Model";
		public static string pictureSubject = "Picture Subject";
		public static string pictureAuthor = "Picture Author";
		/// <summary>
		/// Unlike the other entries, this one holds no text.
		/// </summary>
		public static string blank = "";

	}
}
