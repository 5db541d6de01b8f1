/*
 * Serializable holders for country data and plate stencils. Country keeps a fixed id and name with
 * settable extras. Stencil turns its image into PNG bytes at construction and keeps only those
 * bytes.
 */
using System;
using Markers;

namespace PlateRecognition.Common.CountryParsing
{
	[Serializable]
	[EventMarker]
	public class Country
	{
		public string CountryHeadName { get; set; }
		public string CountryName { get; set; }
		public int CountryNumber { get; set; }
		public int CountryHeadNumber;
		public string FullPath { get; set; }

		/// <summary>
		/// Set once in the constructor and exposed read-only through Id and Name.
		/// </summary>
		private readonly string _id;
		private readonly string _name;

		public string Id {
			get { return _id; }
		}

		public string Name
		{
			get { return _name; }
		}

		public Country(string id, string name)
		{
			_id = id;
			_name = name;
		}
	}

	[Serializable]
	[EventMarker]
	public class Stencil
	{
		private readonly string _countryId;
		private readonly string _id;
		private readonly byte[] _imageBytes;

		public string CountryId
		{
			get { return _countryId; }
		}

		public string Id { 	get {return _id; } }

		public byte[] ImageBytes
		{
			get { return _imageBytes; }
		}

		public int TemplateNumber { get; set; }

		/// <summary>
		/// The image is not stored; only its PNG encoding is kept in _imageBytes, which ImageBytes
		/// returns.
		/// </summary>
		public Stencil(string id, string countryId, System.Drawing.Image image)
		{
			_id = id;
			_countryId = countryId;

			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
			_imageBytes = ms.ToArray();
		}
		
	}
}
