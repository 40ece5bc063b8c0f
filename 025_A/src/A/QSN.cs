/*
 * Keeps the media categories of a WSN as MediaFolder items, looked up by name without regard to
 * case through UQ. JU(entry, kind) reuses a category with the entry's name or adds a new one,
 * while JU(name, path, kind) always adds. RG returns the Recording category, creating one under a
 * fixed path when none exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device;

using ZALRELIN_Device;
using DevicesUtilities;

namespace A
{
	internal class QSN : ZALRELIN.Device.DataItemList<MediaFolder, LAP>, QAP, System.Collections.ICollection, System.Collections.IEnumerable
	{
		private WSN owner;

		public QSN(WSN owner)
		{
			this.owner = owner;
		}

		public LAP JU(ZMP entry, HNP kind)
		{
			// Matches entry.Z against each category's TL ignoring case. A second folder whose name
			// differs only in case reuses the first category, keeping that category's kind.
			LAP item = UQ(entry.Z);
			if (item == null)
			{
				item = new MediaFolder(entry, kind);
				base.Add(item);
			}

			return item;
		}

		/// <summary>
		/// There is no duplicate check, so two calls with the same name add two categories.
		/// </summary>
		public LAP JU(string name, string path, HNP kind)
		{
			LAP item = new MediaFolder(name, path, kind);
			base.Add(item);

			return item;
		}

		// QAP.Z adds a category by its path, its name taken from the path as the album loader does.
		LAP QAP.Z(string path, HNP kind)
		{
			return JU(System.IO.Path.GetFileName(path), path, kind);
		}

		/// <summary>
		/// Returns the first category whose Category is Recording, or null. Every item must be a
		/// MediaFolder or the cast throws.
		/// </summary>
		public MediaFolder JU()
		{
			foreach (LAP item in (IEnumerable<LAP>)this)
			{
				MediaFolder category = (MediaFolder)item;

				if (category.Category == HNP.Recording)
				{
					return category;
				}
			}

			return null;
		}

		LAP QAP.RG
		{
			get
			{
				return this.RG;
			}
		}
		
		public MediaFolder RG
		{
			get
			{
				MediaFolder rec = this.JU();
				if (rec == null)
				{
					// Created on the first read that finds no Recording category. The path joins
					// the device's QA.WL folder with the RSN 4567 name, and DH runs on the new
					// category right after it is added.
					string path = System.IO.Path.Combine(this.owner.EQ.Device.QW.QA.WL, RSN.GetString(4567));
					rec = new MediaFolder(RSN.GetString(4594), path, HNP.Recording);
					base.Add(rec);

					rec.DH();
				}

				return rec;
			}
		}

		LAP QAP.UQ(string name)
		{
			return this.UQ(name);
		}

		public MediaFolder UQ(string name)
		{
			foreach (LAP item in (IEnumerable<LAP>)this)
			{
				MediaFolder category = (MediaFolder)item;

				if (String.Compare(category.TL, name, true) == 0)
					return category;
			}

			return null;
		}

		void QAP.Clear()
		{
			base.Clear();
		}

		bool QAP.UI(LAP item)
		{
			return base.Remove(item);
		}

		void QAP.RemoveAt(int index)
		{
			base.RemoveAt(index);
		}

		LAP QAP.this[int index]
		{
			get
			{
				return base[index];
			}
		}
	}
}
