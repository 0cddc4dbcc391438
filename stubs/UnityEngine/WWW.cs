// Stand-in for the Unity 3.x engine (UnityEngine): only the members the game calls, written from its calls.
// WWW loads at once, in the constructor: file:// urls read a local file, http(s) is fetched only from
// the loopback host (127.0.0.1, localhost); any other host gives an error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static HttpClient http;

		string address;
		byte[] data = new byte[0];
		string failure;
		bool done;
		Texture2D loadedTexture;
		AudioClip loadedClip;

		public WWW(string url)
		{
			address = url ?? "";
			try
			{
				Load();
			}
			catch(Exception e)
			{
				failure = e.Message;
			}
			done = true;
		}

		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1 : 0; } }
		/// Null when the load succeeded.
		public string error { get { return failure; } }

		/// The data as UTF-8 text.
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		/// A texture of the image's size (PNG or JPEG); an 8x8 one (the engine's question mark) for data that is no image, as after an error.
		public Texture2D texture
		{
			get
			{
				if(loadedTexture == null)
				{
					int w, h;
					if(!ImageSize(data, out w, out h))
						w = h = 8;
					loadedTexture = new Texture2D(w, h);
					loadedTexture.name = FileName();
				}
				return loadedTexture;
			}
		}

		public AudioClip audioClip { get { return GetAudioClip(true); } }

		/// A clip named after the file, with its length read from a WAV or Ogg header (else 0).
		/// After an error the clip never becomes ready to play.
		public AudioClip GetAudioClip(bool threeD)
		{
			if(loadedClip == null)
			{
				loadedClip = new AudioClip(FileName(), failure != null ? 0 : SoundLength(data));
				loadedClip.ready = failure == null;
			}
			return loadedClip;
		}

		public void Dispose()
		{
		}

		// ---- loading ----

		void Load()
		{
			if(address.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = LocalPath(address.Substring(7));
				if(!File.Exists(path))
				{
					failure = "Couldn't open file " + path;
					return;
				}
				data = File.ReadAllBytes(path);
				return;
			}
			Uri uri;
			if(!Uri.TryCreate(address, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
			{
				failure = "Malformed URL: " + address;
				return;
			}
			if(!uri.IsLoopback)
			{
				failure = "Couldn't resolve host '" + uri.Host + "' (only the loopback host is reachable here)";
				return;
			}
			if(http == null)
			{
				http = new HttpClient();
				http.Timeout = TimeSpan.FromSeconds(30);
			}
			using(HttpResponseMessage response = http.GetAsync(uri).GetAwaiter().GetResult())
			{
				data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if(!response.IsSuccessStatusCode)
					failure = (int) response.StatusCode + " " + response.ReasonPhrase;
			}
		}

		// The file path after file://: "/abs/path" from file:///abs/path, "C:/x" from file:///C:/x.
		static string LocalPath(string rest)
		{
			if(rest.StartsWith("localhost/", StringComparison.OrdinalIgnoreCase))
				rest = rest.Substring(9);
			rest = Uri.UnescapeDataString(rest);
			if(rest.Length >= 3 && rest[0] == '/' && char.IsLetter(rest[1]) && rest[2] == ':')
				rest = rest.Substring(1);
			return rest;
		}

		// The last part of the url's path, without its extension.
		string FileName()
		{
			string path = address;
			int cut = path.IndexOfAny(new char[] { '?', '#' });
			if(cut >= 0)
				path = path.Substring(0, cut);
			path = path.TrimEnd('/');
			int slash = path.LastIndexOf('/');
			string file = slash >= 0 ? path.Substring(slash + 1) : path;
			try
			{
				file = Uri.UnescapeDataString(file);
			}
			catch(UriFormatException)
			{
			}
			return Path.GetFileNameWithoutExtension(file);
		}

		// ---- headers ----

		static int BigEndian16(byte[] b, int i)
		{
			return (b[i] << 8) | b[i + 1];
		}

		static uint Little32(byte[] b, int i)
		{
			return (uint) (b[i] | (b[i + 1] << 8) | (b[i + 2] << 16) | (b[i + 3] << 24));
		}

		/// Width and height from a PNG or JPEG header.
		internal static bool ImageSize(byte[] b, out int width, out int height)
		{
			width = height = 0;
			// PNG: the IHDR chunk follows the 8-byte signature.
			if(b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				return width > 0 && height > 0;
			}
			// JPEG: walk the markers to a start-of-frame one.
			if(b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				int i = 2;
				while(i + 3 < b.Length)
				{
					if(b[i] != 0xFF)
					{
						i++;
						continue;
					}
					int marker = b[i + 1];
					if(marker == 0xFF)
					{
						i++;
						continue;
					}
					if(marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
					{
						i += 2;
						continue;
					}
					if(marker == 0xD9 || marker == 0xDA)
						break;
					int length = BigEndian16(b, i + 2);
					bool frame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
					if(frame && i + 8 < b.Length)
					{
						height = BigEndian16(b, i + 5);
						width = BigEndian16(b, i + 7);
						return width > 0 && height > 0;
					}
					i += 2 + length;
				}
			}
			return false;
		}

		/// Length in seconds of WAV or Ogg (Vorbis, Opus) data; 0 when it can't be read.
		internal static float SoundLength(byte[] b)
		{
			try
			{
				if(b.Length >= 12 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && Encoding.ASCII.GetString(b, 8, 4) == "WAVE")
					return WavLength(b);
				if(b.Length >= 28 && Encoding.ASCII.GetString(b, 0, 4) == "OggS")
					return OggLength(b);
			}
			catch(ArgumentException)
			{
			}
			return 0;
		}

		static float WavLength(byte[] b)
		{
			uint byteRate = 0;
			int i = 12;
			while(i + 8 <= b.Length)
			{
				string id = Encoding.ASCII.GetString(b, i, 4);
				uint size = Little32(b, i + 4);
				if(id == "fmt " && i + 16 <= b.Length)
					byteRate = Little32(b, i + 16);
				else if(id == "data")
				{
					// a streamed file may give no size: take the rest of the file
					long dataSize = Math.Min((long) size, b.Length - (i + 8));
					return byteRate > 0 ? (float) ((double) dataSize / byteRate) : 0;
				}
				i += 8 + (int) size + (int) (size & 1);
			}
			return 0;
		}

		static float OggLength(byte[] b)
		{
			// The first page holds the identification header with the sample rate.
			int segments = b[26];
			int packet = 27 + segments;
			double rate = 0;
			long skip = 0;
			if(packet + 16 <= b.Length && b[packet] == 1 && Encoding.ASCII.GetString(b, packet + 1, 6) == "vorbis")
				rate = Little32(b, packet + 12);
			else if(packet + 12 <= b.Length && Encoding.ASCII.GetString(b, packet, 8) == "OpusHead")
			{
				rate = 48000;
				skip = b[packet + 10] | (b[packet + 11] << 8);
			}
			if(rate <= 0)
				return 0;
			// The last page's granule position counts the samples.
			for(int i = b.Length - 14; i >= 0; i--)
			{
				if(b[i] == 'O' && b[i + 1] == 'g' && b[i + 2] == 'g' && b[i + 3] == 'S')
				{
					long granule = BitConverter.ToInt64(b, i + 6);
					if(!BitConverter.IsLittleEndian)
						granule = System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(granule);
					return granule > skip ? (float) ((granule - skip) / rate) : 0;
				}
			}
			return 0;
		}
	}
}
