/*
 * Tests the S3000 image library. An image with two sections built from sample bytes is written
 * with a password, then read back whole or as header info alone, with the data compared. Wrong
 * passwords and a changed byte must fail with fixed messages. Checksum data must place sections by
 * address, and the run-length encoder must round-trip with a predicted length. Each test writes to
 * a temporary file that is deleted in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using SelleZo.S3000;
using Xunit;

namespace PIDMonitor.Tests
{
	public class S3000ImageTests
	{
		// Runs of 2, 3, 4 and 200 equal bytes between literal stretches (one longer than a literal block).
		static byte[] Sample(bool endWithRun)
		{
			var b = new System.Collections.Generic.List<byte>();
			b.AddRange(Enumerable.Repeat((byte)7, 4));
			// Values 0 to 299 wrap at 256, so 256 to 299 repeat 0 to 43; no two neighbours are
			// equal, making one literal stretch of 300 bytes.
			b.AddRange(Enumerable.Range(0, 300).Select(i => (byte)i));
			b.AddRange(new byte[] { 9, 9, 1, 5, 5, 5, 2 });
			b.AddRange(Enumerable.Repeat((byte)0xFF, 200));
			b.AddRange(new byte[] { 3, 4, 5 });
			// With endWithRun the data ends on a run of four zeros, otherwise on the literal 3, 4,
			// 5, so both ways of ending are encoded.
			if (endWithRun) b.AddRange(Enumerable.Repeat((byte)0, 4));
			return b.ToArray();
		}

		static S3KImage NewImage()
		{
			S3KImage img = new S3KImage();
			img.ImageInfo.SoftwareName = "S3K-TEST";
			img.ImageInfo.CalComments = "Calibration for test bench";
			img.ImageInfo.CalVersion = 12.3;
			img.ImageInfo.EngineSize = 5.7;
			img.ImageInfo.FuelType = S3KFuelType.LPG;
			img.ImageInfo.HardwareFlag = 3;
			img.ImageInfo.CertType = 2;
			img.ImageInfo.AllowCalOnly = true;
			img.ImageInfo.SoftwareVersion = 4711;
			img.ImageInfo.Encrypted = true;
			img.ImageInfo.UseImagePassword = true;
			img.ImageInfo.UseOverridePassword = true;
			img.ImageInfo.ImagePassword = "image-pass1";
			img.ImageInfo.OverridePassword = "override";
			img.Sections.Add(new S3KSection(0x8000, Sample(false).Length, Sample(false)));
			// The 0x1000 section is added after 0x8000 on purpose; the read-back check expects
			// sections ordered by address.
			img.Sections.Add(new S3KSection(0x1000, Sample(true).Length, Sample(true)));
			return img;
		}

		[Fact]
		public void WritesEncryptedImageAndReadsItBack()
		{
			string file = Path.GetTempFileName();
			try
			{
				NewImage().WriteFile(file, "image-pass1");
				byte[] bytes = File.ReadAllBytes(file);
				// Bytes 10 to 49 occur verbatim in the 0 to 299 stretch of Sample, so finding no
				// such 40 bytes shows the data is not stored as written.
				byte[] literal = Enumerable.Range(10, 40).Select(i => (byte)i).ToArray();
				Assert.DoesNotContain(Enumerable.Range(0, bytes.Length - 40), i => bytes.Skip(i).Take(40).SequenceEqual(literal));

				S3KImage img = new S3KImage();
				img.ReadFile(file, "image-pass1");
				Assert.Equal(new[] { 0x1000, 0x8000 }, img.Sections.Select(s => s.Address));
				Assert.Equal(Sample(true), img.Sections[0].GetData());
				Assert.Equal(Sample(false), img.Sections[1].GetData());

				// the checksum data holds each section at its address, one straight after another
				S3KSectionCollection sections = new S3KSectionCollection();
				sections.Add(new S3KSection(0x10, 3, new byte[] { 1, 2, 3 }));
				sections.Add(new S3KSection(0x13, 2, new byte[] { 4, 5 }));
				// Addresses 0x0F to 0x15 give 7 bytes (0x16 - 0x0F), so the end is exclusive; 0x0F
				// and 0x15 belong to no section and read as 0.
				Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5, 0 }, sections.GetChecksumData(0x0F, 0x16));

				S3KImageInfo info = new S3KImageInfo();
				// Only the header is read here, with no password; the password checks then tell
				// the image password from the override one.
				info.ReadFile(file);
				foreach (S3KImageInfo i in new[] { img.ImageInfo, info })
				{
					Assert.Equal("S3K-TEST", i.SoftwareName);
					Assert.Equal("Calibration for test bench", i.CalComments);
					Assert.Equal(12.3, i.CalVersion, 6);
					Assert.Equal(5.7, i.EngineSize, 6);
					Assert.Equal(S3KFuelType.LPG, i.FuelType);
					Assert.Equal(3, i.HardwareFlag);
					Assert.Equal(2, i.CertType);
					Assert.True(i.AllowCalOnly);
					Assert.Equal(4711, i.SoftwareVersion);
					Assert.True(i.Encrypted && i.UseImagePassword && i.UseOverridePassword);
				}
				Assert.True(info.CheckImagePassword("image-pass1"));
				Assert.False(info.CheckImagePassword("override"));
				Assert.True(info.CheckOverridePassword("override"));
				Assert.False(info.CheckOverridePassword("image-pass1"));
			}
			finally { File.Delete(file); }
		}

		[Fact]
		public void RefusesWrongPasswordAndChangedFile()
		{
			string file = Path.GetTempFileName();
			try
			{
				S3KImage img = NewImage();
				// A password other than ImagePassword is refused before any write; the next call
				// writes the file.
				Assert.Equal("Invalid password.", Assert.Throws<Exception>(() => img.WriteFile(file, "wrong")).Message);
				img.WriteFile(file, "image-pass1");
				Assert.Equal("Invalid password.", Assert.Throws<Exception>(() => new S3KImage().ReadFile(file, "wrong")).Message);

				byte[] bytes = File.ReadAllBytes(file);
				byte[] comment = Encoding.ASCII.GetBytes("test bench");
				int at = Enumerable.Range(0, bytes.Length).First(i => bytes.Skip(i).Take(comment.Length).SequenceEqual(comment));
				// The comment is found as plain ASCII in the file; changing its first byte must
				// make the checksum fail on read.
				bytes[at] = (byte)'b';
				Assert.Equal("Image checksum error.", Assert.Throws<Exception>(() => new S3KImage().ReadFile(bytes, "image-pass1")).Message);
			}
			finally { File.Delete(file); }
		}

		[Fact]
		public void RLEncoderRoundTrip()
		{
			foreach (bool endWithRun in new[] { false, true })
			{
				byte[] data = new byte[] { 1, 1, 1 }.Concat(Sample(endWithRun)).ToArray();
				// Encoding starts at offset 3, past the leading 1, 1, 1, so decoding must give
				// Sample alone.
				byte[] enc = RLEncoder.Encode(data, 3, data.Length - 3);
				Assert.Equal(enc.Length, RLEncoder.GetReducedDataLen(data, 3, data.Length - 3));
				Assert.True(enc.Length < data.Length);
				Assert.Equal(Sample(endWithRun), RLEncoder.Decode(enc, 0, enc.Length));
			}
		}
	}
}
