/*
 * Parses media file names made of five underscore-separated fields into index, size, type and
 * duration. Also defines the entity that the album controller returns.
 */
namespace BRIREREL.Robot.Advance
{
	public class BRIRERELLocalAlbumFile
	{
		public int Type { get; private set; }

		public int Index { get; private set; }

		public int Size { get; private set; }

		public int Duration { get; private set; }

		public string FileName { get; private set; }

		public BRIRERELLocalAlbumFile (string fileName)
		{
			FileName = fileName;
			// E.g. "x_4_2048_2_15" gives Index 4, Size 2048, Type 2 and Duration 15, and the first
			// field is ignored. Any other field count, or a field that does not parse, leaves the
			// value at 0.
			var splits = fileName.Split ("_" [0]);
			if (splits.Length == 5) {
				var tmp = 0;
				int.TryParse (splits [1], out tmp);
				Index = tmp;
				tmp = 0;
				int.TryParse (splits [2], out tmp);
				Size = tmp;
				tmp = 0;
				int.TryParse (splits [3], out tmp);
				Type = tmp;
				tmp = 0;
				int.TryParse (splits [4], out tmp);
				Duration = tmp;
			}
		}
	}

	public class AlbumFileEntity
	{
		public bool isPicture;

		public string fileName;

		public string filePath;

		public string thumbnailPath;

		public int videoLength;
	}
}
