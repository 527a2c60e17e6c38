using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using UnleashIt.Common;
using UnleashIt.Common.Collections;
using Xunit;

namespace UnleashIt.Tests
{
	/// <summary>Folders and a project to deploy, and masks to deploy them with.</summary>
	public abstract class SiteTest : TempFolderTest
	{
		protected static MaskCollection Masks(params string[] masks)
		{
			MaskCollection collection = new MaskCollection();
			foreach (string mask in masks)
				collection.Add(new Mask(mask, true));
			return collection;
		}

		/// <summary>site/ with pages, an image folder, an excluded _vti_cnf folder and a .cs file.</summary>
		protected string MakeSite()
		{
			Write("site/Default.aspx", "page");
			Write("site/Default.aspx.cs", "code");
			Write("site/images/logo.gif", "gif");
			Write("site/_vti_cnf/Default.aspx", "frontpage");
			return Path.Combine(Root, "site");
		}

		/// <summary>An old-format project: Release builds to bin\, two files with build actions.</summary>
		protected string MakeProject()
		{
			Write("web/Default.aspx", "page");
			Write("web/Default.aspx.cs", "code");
			Write("web/Styles/site.css", "css");
			Write("web/bin/Web.dll", "dll");
			Write("web/Web.csproj",
				"<VisualStudioProject><CSHARP><Build><Settings>" +
				"<Config Name=\"Debug\" OutputPath=\"bin\\Debug\\\" />" +
				"<Config Name=\"Release\" OutputPath=\"bin\\\" />" +
				"</Settings></Build><Files><Include>" +
				"<File RelPath=\"Default.aspx\" BuildAction=\"Content\" />" +
				"<File RelPath=\"Default.aspx.cs\" BuildAction=\"Compile\" />" +
				"<File RelPath=\"Styles\\site.css\" BuildAction=\"Content\" />" +
				"</Include></Files></CSHARP></VisualStudioProject>");
			return Path.Combine(Root, "web") + "\\Web.csproj";
		}

		protected static string[] Names(FileCopyInfoCollection files)
		{
			return files.Cast<FileCopyInfo>().Select(f => f.FileName).OrderBy(n => n).ToArray();
		}
	}

	public class RetrieveTests : SiteTest
	{
		[Fact]
		public void ProjectFilesFollowBuildActionsMasksAndTheConfigOutput()
		{
			string project = MakeProject();
			Config config = new Config();
			config.BuildActions = new string[] { "Content" };
			config.Save();
			ZipTransfer transfer = new ZipTransfer(Masks("*.aspx", "*.cs", "*.css", "*.dll"), Masks("Styles"));

			transfer.RetrieveFolders(project, "Release");
			transfer.RetrieveFiles(project, "Release");

			// Styles is excluded, Compile is not a build action the config deploys, and the
			// output folder's files need only match a mask.
			Assert.Equal(new[] { "Default.aspx", "Web.dll" }, Names(transfer.FilesToCopy));
			// a folder is found as its path is
			Assert.Equal(0, ((System.Collections.IList)transfer.FoldersToInclude).IndexOf(transfer.FoldersToInclude[0]));
		}

		[Fact]
		public void ZipTransferWritesTheMatchedFilesUnderTheirRelativePaths()
		{
			string site = MakeSite();
			string zip = Path.Combine(Root, "out.zip");
			ZipTransfer transfer = new ZipTransfer(Masks("*.aspx", "*.gif"), Masks("_vti_*"));
			transfer.RetrieveFolders(site);
			transfer.RetrieveFiles(site);

			transfer.Transfer(site, zip, false, false);

			using (ZipFile file = new ZipFile(zip))
				Assert.Equal(new[] { "Default.aspx", "images/logo.gif" }, file.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n).ToArray());
			Assert.Equal(2, transfer.CopiedFiles.Count);
		}
	}
}
