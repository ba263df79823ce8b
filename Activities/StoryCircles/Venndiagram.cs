/*
 * Groups three diagram regions (left, center and right), built from the same media set, factory
 * and data provider, and passes calls to them together or to one of them picked by location.
 * Regions can be looked up by their background sprite, which lets the caller map a hit sprite to a
 * region. Highlighting keeps at most one background highlighted, and enabling can leave regions
 * that are grayed as they are.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using Imagine.Interface;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.StoryCircles
{
public class VennDiagram
{
    private readonly DiagramRegion _leftRegion;
    private readonly DiagramRegion _centerRegion;
    private readonly DiagramRegion _rightRegion;

    public DiagramRegion leftRegion {
        get {
            return this._leftRegion;
        }
        
    }

    public DiagramRegion rightRegion {
        get {
            return this._rightRegion;
        }
        
    }

    public DiagramRegion centerRegion {
        get {
            return this._centerRegion;
        }
        
    }

    /// <summary>
    /// The three regions are built from the same provider; each reads its own entry, keyed by its
    /// location.
    /// </summary>
    public VennDiagram(IMediaSet mediaSet, IGraphicFactory graphicFactory, StoryCirclesDataProvider storyCirclesDataProvider)
    {
        _leftRegion = new DiagramRegion(RegionLocation.Left, mediaSet, graphicFactory, storyCirclesDataProvider);
        _rightRegion = new DiagramRegion(RegionLocation.Right, mediaSet, graphicFactory, storyCirclesDataProvider);
        _centerRegion = new DiagramRegion(RegionLocation.Center, mediaSet, graphicFactory, storyCirclesDataProvider);
    }

    public void Show()
    {
        _leftRegion.Show();
        _centerRegion.Show();
        _rightRegion.Show();
    }

    /// <summary>
    /// Grayed regions stay disabled. EnableAll ungrays and enables all three regions.
    /// </summary>
    public void EnableNonGray()
    {
        if (!_leftRegion.Background.IsGrayed)
        {
            _leftRegion.Enable();
        }

        if (!_centerRegion.Background.IsGrayed)
        {
            _centerRegion.Enable();
        }

        if (!_rightRegion.Background.IsGrayed)
        {
            _rightRegion.Enable();
        }
    }

    public void EnableAll()
    {
        _leftRegion.Enable();
        _centerRegion.Enable();
        _rightRegion.Enable();
    }

    public void Disable()
    {
        _leftRegion.Disable();
        _centerRegion.Disable();
        _rightRegion.Disable();
    }

    public void StartFlashingRegion(RegionLocation regionLocation)
    {
        var region = GetRegion(regionLocation);
        region.StartFlashing();
    }

    public void StopFlashingRegion(RegionLocation regionLocation)
    {
        var region = GetRegion(regionLocation);
        region.StopFlashing();
    }

    public void GrayRegion(RegionLocation regionLocation)
    {
        var region = GetRegion(regionLocation);
        region.Gray();
    }

    public void UngrayRegion(RegionLocation regionLocation)
    {
        var region = GetRegion(regionLocation);
        region.Ungray();
    }

    public void Ungray()
    {
        _leftRegion.Ungray();
        _centerRegion.Ungray();
        _rightRegion.Ungray();
    }

    /// <summary>
    /// Flattens the events in left, center, right order: nine to twelve in total, depending on how
    /// many regions have a second icon.
    /// </summary>
    public WaitEvent[] Download()
    {
        var list = new List<WaitEvent>();
        list.AddRange(_leftRegion.Download());
        list.AddRange(_centerRegion.Download());
        list.AddRange(_rightRegion.Download());
        return list.ToArray();
    }

    /// <summary>
    /// Any value other than Left, Center or Right returns null.
    /// </summary>
    private DiagramRegion GetRegion(RegionLocation regionLocation)
    {
        switch (regionLocation)
        {
            case RegionLocation.Left:
                return _leftRegion;
            case RegionLocation.Center:
                return _centerRegion;
            case RegionLocation.Right:
                return _rightRegion;
            default: return null;
        }
    }

    /// <summary>
    /// Compares by reference against each background graphic. A sprite that is not one of the three
    /// backgrounds, including null, returns null.
    /// </summary>
    public DiagramRegion FindRegionByBackground(ISprite region)
    {
        if (this._leftRegion.Background == region)
        {
            return this._leftRegion;
        }
        else if (this._rightRegion.Background == region)
        {
            return this._rightRegion;
        }
        else if (this._centerRegion.Background == region)
        {
            return this._centerRegion;
        }
        else
            return null;
    }

    /// <summary>
    /// The matching region is highlighted and the other two are unhighlighted. A sprite that
    /// matches no background unhighlights all three.
    /// </summary>
    public void HighlightRegionByBackground(ISprite region)
    {
        HighlightIfNecessary(region, _leftRegion);
        HighlightIfNecessary(region, _rightRegion);
        HighlightIfNecessary(region, _centerRegion);
    }

    /// <summary>
    /// The IsHighlighted checks keep Highlight and Unhighlight from being called on a background
    /// already in that state.
    /// </summary>
    private void HighlightIfNecessary(ISprite sprite, DiagramRegion region)
    {
        if (region.Background == sprite)
        {
            if (!region.Background.IsHighlighted)
            {
                region.Background.Highlight();
            }
        }
        else if (region.Background.IsHighlighted)
        {
            region.Background.Unhighlight();
        }
    }

    public void UnhighlightAll()
    {
        if (this._leftRegion.Background.IsHighlighted)
        {
            this._leftRegion.Background.Unhighlight();
        }

        if (this._rightRegion.Background.IsHighlighted)
        {
            this._rightRegion.Background.Unhighlight();
        }

        if (this._centerRegion.Background.IsHighlighted)
        {
            this._centerRegion.Background.Unhighlight();
        }
    }


}
}
