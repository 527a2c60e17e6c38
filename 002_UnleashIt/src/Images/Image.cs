/*
 * Loads fourteen images embedded in the executing assembly, once, in the static constructor. Each
 * read-only static property then returns one fixed slot of a shared array. The runtime runs the
 * constructor before the first property access, so every caller gets the same Bitmap instance and
 * disposing it affects every user. If any resource name is absent, GetManifestResourceStream
 * returns null and the Bitmap constructor throws, which surfaces as a TypeInitializationException
 * on first use of any property.
 */
using System.Drawing;

namespace UnleashIt.Images {
	public class Image {

		/// <summary>
		/// The slot each image lands in is set by the constructor and must match the index
		/// hard-coded in its getter below. Adding an image means enlarging the array beyond 14 and
		/// adding both an assignment and a property.
		/// </summary>
		private static Bitmap[] images = null;

		static Image() {
			// create an array that will hold the bitmaps
			images = new Bitmap[14];

			// grab our images from the assembly...add them to the array
			System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();

			Bitmap opennode		= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.Open.png"));
			Bitmap editnode		= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.Edit.png"));
			Bitmap newnode		= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.New.png"));
			Bitmap deletenode	= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.Delete.png"));
			Bitmap gonode		= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.Go.png"));
			Bitmap stopnode		= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.Stop.png"));
			Bitmap exception	= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.Exceptions.png"));
			Bitmap copiedfiles	= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.CopiedFiles.png"));
			Bitmap updateinfo	= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.Update.png"));
			Bitmap viewlogfile	= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.ViewLogFile.png"));
			// This one is a GIF while the rest are PNG; Bitmap decodes either format from the
			// stream.
			Bitmap bug			= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.Bug.gif"));
			Bitmap save			= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.Save.png"));
			Bitmap option		= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.Options.png"));
			Bitmap user			= new Bitmap(myAssembly.GetManifestResourceStream("UnleashIt.Images.Users.png"));

			// Indexes 0 through 13 fill the whole array, so no getter ever returns an unassigned
			// null slot.
			images[0]  = opennode;
			images[1]  = editnode;
			images[2]  = newnode;
			images[3]  = deletenode;
			images[4]  = gonode;
			images[5]  = stopnode;
			images[6]  = exception;
			images[7]  = copiedfiles;
			images[8]  = updateinfo;
			images[9]  = viewlogfile;
			images[10] = bug;
			images[11] = save;
			images[12] = option;
			images[13] = user;
		}


		#region " Public Properties "

		public static Bitmap Open {
			get { return images[0]; }
		}

		public static Bitmap Edit {
			get { return images[1]; }
		}

		public static Bitmap New {
			get { return images[2]; }
		}

		public static Bitmap Delete {
			get { return images[3]; }
		}

		public static Bitmap Go {
			get { return images[4]; }
		}

		public static Bitmap Stop {
			get { return images[5]; }
		}

		public static Bitmap Exceptions {
			get { return images[6]; }
		}

		public static Bitmap CopiedFiles {
			get { return images[7]; }
		}

		public static Bitmap Update {
			get { return images[8]; }
		}

		public static Bitmap ViewLogFile {
			get { return images[9]; }
		}

		public static Bitmap Bug {
			get { return images[10]; }
		}

		public static Bitmap Save {
			get { return images[11]; }
		}

		public static Bitmap Option {
			get{ return images[12]; }
		}

		/// <summary>
		/// Users reads the last slot, 13; any getter pointing past it would throw
		/// IndexOutOfRangeException.
		/// </summary>
		public static Bitmap Users {
			get{ return images[13]; }
		}

		#endregion

	} // End Class

} // End Namespace
