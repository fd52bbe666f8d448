// Stand-in for the Unity engine's textures and Resources. It keeps no pixels: a texture is a name and
// a size, read from the PNG header of a file in Resources/ or of the bytes given to LoadImage.
using System;
using System.IO;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		public void SetPixels(Color[] colors)
		{
		}

		public void Apply()
		{
		}

		public void Compress(bool highQuality)
		{
		}

		/// <summary>
		/// Takes the size from the PNG header; false (and no change) when the bytes are not a PNG.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if(data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				return false;
			width = ReadInt(data, 16);
			height = ReadInt(data, 20);
			return true;
		}

		static int ReadInt(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Reads Resources/PATH.png beside the program; null when there is no such file.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			if(!File.Exists(file))
				return null;
			Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
			texture.name = Path.GetFileName(path);
			texture.LoadImage(File.ReadAllBytes(file));
			return texture;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}
}
