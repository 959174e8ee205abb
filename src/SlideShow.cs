/*
 * Starts a slideshow when a different SlideShowObject arrives from the timeline. It resets the
 * image's counter, hands over the sprites and chain flag, and activates the image's parent.
 */
using ShootingEngine;
using UnityEngine;

public class SlideShow : MoveObject
{
    [SerializeField]
    SlideshowImage slideshowImage;

    private SlideShowObject prevTlo;
    public override void Awake()
    {
        base.Awake();
        prevTlo = null;
    }

    

    public override int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime)
    {
        var tlo = (SlideShowObject)tloBase;
        {
            if (prevTlo != tlo)
            {
                prevTlo = tlo;
                slideshowImage.count = 0;
                slideshowImage.CaptureImages = tlo.images;
                slideshowImage.chain = tlo.ChainFlag;
                // Seconds per image, using integer division on the frame count. Four images at 210
                // frames give 840 / 60 = 14, then 14 / 4 = 3.
                slideshowImage.waitTime = tlo.TimeLength / 60 / tlo.images.Length;
                slideshowImage.transform.parent.gameObject.SetActive(true);
            }
        }

        return toTime;
    }

}
