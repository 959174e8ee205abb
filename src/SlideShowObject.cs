/*
 * Timeline entry holding slideshow sprites. Its length is time frames per image, so 3 images at
 * 210 give 630; with images null it is time alone.
 */
using ShootingEngine;
using UnityEngine;

[System.Serializable]
public class SlideShowObject : TimeLineObject
{
    public Sprite[] images;
    public int time = 210;
    public bool ChainFlag = false;

    public bool Update
    {
        get { return true; }
        set { SetModified(); }
    }
    public override int TimeLength
    {
        get { if (images == null) return time; else return images.Length * time; }
    }

    public override void SetModified(bool positionRalative = true)
    {
        int time = this.TimeLength;
    }
}
