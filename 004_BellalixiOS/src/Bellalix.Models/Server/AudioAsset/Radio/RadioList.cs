/*
 * Implements the audio playlist interface over a list of Radio objects, casting each IAudioItem
 * argument to Radio, so another item type throws InvalidCastException. The constructor creates the
 * image and radio lists empty.
 */
using System;
using System.Collections.Generic;
namespace Bellalix.Models.Server.AudioAsset.Radio
{
    public class RadioList:IAudioPlaylist
    {
        public RadioList()
        {
            imagesUrl = new List<AudioImageUrl>();
            radios = new List<Radio>();
        }
        public long id { get; set; }
        public string name { get; set; }
        public IList<AudioImageUrl> imagesUrl { get; set; }
        public DateTime TimeStamp { get; set; }
        public string description { get; set; }
        public int type { get; set; }
        public IList<Radio> radios { get; set; }
        public IAudioItem GetItem(int i)
        {
            // Negative indexes return a fresh empty Radio instead of throwing. For example,
            // IndexOf on a missing radio gives -1, and GetItem(-1) then yields a new Radio.
            // Indexes at or past Count still throw.
            if (i >= 0)
            {
                return radios[i]; 
            }
            return new Radio(); 
        }

        public int Count()
        {
            return radios.Count; 
        }

        public void Remove(IAudioItem audioItem)
        {
            radios.Remove((Radio) audioItem); 
        }

        public void Insert(IAudioItem audioItem)
        {
            radios.Insert(0, (Radio) audioItem); 
        }

        public int IndexOf(IAudioItem audioitem)
        {
            return radios.IndexOf((Radio) audioitem); 
        }

        public void SetItem(int i, IAudioItem audioItem)
        {
           radios[i] = (Radio)audioItem ; 
        }
    }
}
