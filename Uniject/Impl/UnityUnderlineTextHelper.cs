/*
 * Turns <u>…</u> markup in a text into line objects drawn under the rendered words.
 * ParseUnderlines strips the tags and records each tagged phrase as its lowercased text plus the
 * number of its whole-word occurrence. PlaceUnderlines then passes each record, the formatted text
 * and the per-word rects to UnderlineText. UnderlineText uses DetermineBoundingTextArea to merge
 * the word rects into one rect per visual line and creates a child line-renderer object for each
 * rect. The objects are named from the phrase, its occurrence and a shared suffix, and that name
 * is how the de-underline, colour and visibility methods find them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QuaviTix;
using Imagine.Interface.Primitives;
using Imagine.Interface.Framework;

namespace Uniject.Impl
{
  public class UnityUnderlineTextHelper
  {
    const double UnderlineThicknessMultiplier = 0.068181818181818177;
    const string UnderlinedGameObjectPostfix = "_underline";
    /// <summary>
    /// Together with the suffix, this wraps an escaped phrase so it matches only as a whole word.
    /// The phrase may start at a word boundary, at the start of the text or right after a &lt;u&gt;
    /// or &lt;i&gt; tag. It must not follow '&lt;' or precede '&gt;', and it must end at a
    /// boundary, a space, the end of the text or a closing tag. Group 1 is the phrase itself, so
    /// its index skips any leading tag.
    /// </summary>
    const string UnderlineWholeWordRegexPrefix = @"(?:\b|^|<[ui]>)(?<![<])(";
    const string UnderlineWholeWordRegexSuffix = @")(?!>)(?:\b| |$|</[ui]>)";

    private readonly IGameObjectFactory _gameObjectFactory;
    private readonly GameObjectBase _parentGameObject;
    private readonly IMaterialFactory _materialFactory;
    /// <summary>
    /// Created on the first PlaceUnderlines call. UnderlineText adds to this list, so
    /// PlaceUnderlines has to run at least once before UnderlineText is called directly.
    /// </summary>
    private List<GameObjectBase> _underlineObjects;
    /// <summary>
    /// The match is non-greedy and Singleline, so each &lt;u&gt;…&lt;/u&gt; pair is matched on its
    /// own, even across newlines.
    /// </summary>
    private readonly Regex _rgxUnderlineContainerTag = new Regex( "<u>.*?</u>", RegexOptions.IgnoreCase | RegexOptions.Singleline );
    private readonly Regex _rgxUnderlineTag = new Regex( "</?u>", RegexOptions.IgnoreCase );
    /// <summary>
    /// Holds the occurrences that currently have underline objects. ParseUnderlines de-underlines
    /// each of them before it parses again.
    /// </summary>
    private readonly HashSet<TextOccurrence> _underlineOccurrences = new HashSet<TextOccurrence>();

    public UnityUnderlineTextHelper( IGameObjectFactory gameObjectFactory, GameObjectBase parentGameObject, IMaterialFactory materialFactory )
    {
      _gameObjectFactory = gameObjectFactory;
      _parentGameObject = parentGameObject;
      _materialFactory = materialFactory;
    }

    /// <summary>
    /// Returns the text with &lt;u&gt; and &lt;/u&gt; removed and fills itemsToBeUnderlined with
    /// one lowercased phrase and occurrence pair per tagged span. Null or empty text comes back
    /// unchanged with an empty set, and existing underlines are left alone. Example: "a cat and
    /// &lt;u&gt;Cat&lt;/u&gt;" returns "a cat and Cat" and records ("cat", 2), because the tagged
    /// span is the second whole-word match.
    /// </summary>
    public string ParseUnderlines( string text, out HashSet<TextOccurrence> itemsToBeUnderlined )
    {
      itemsToBeUnderlined = new HashSet<TextOccurrence>();

      if( string.IsNullOrEmpty( text ) )
      {
        return text;
      }

      // ToList copies the set first, because DeUnderlineText removes entries from
      // _underlineOccurrences while this loop runs.
      foreach( var textOccurrence in _underlineOccurrences.ToList() )
      {
        DeUnderlineText( textOccurrence );
      }

      // A lambda cannot capture an out parameter, so the lambda below fills this local alias
      // instead.
      var localItems = itemsToBeUnderlined;

      var outputText = _rgxUnderlineContainerTag.Replace( text, match =>
      {
        // Removes the tags, then Regex.Unescape turns escape sequences in the span into literal
        // characters.
        var word = Regex.Unescape( _rgxUnderlineTag.Replace( match.ToString(), string.Empty ) );
        // The occurrence is counted against the original tagged text, starting from this span's
        // start, so the count stops at this span.
        var occurrence = FindOccurrenceOfWord( text, word, match.Index );

        localItems.Add( new TextOccurrence( word.ToLowerInvariant(), occurrence ) );

        return word;
      } );

      return outputText;
    }

    /// <summary>
    /// Counts the case-insensitive whole-word matches up to and including the first one whose
    /// phrase starts at or after index. If no match starts there, it returns the total number of
    /// matches, which is 0 when there are none. Example: "cat cat &lt;u&gt;cat&lt;/u&gt;" with
    /// index at "&lt;u&gt;" gives 3.
    /// </summary>
    protected static int FindOccurrenceOfWord( string text, string matchedWord, int index )
    {
      var occurrence = 0;

      matchedWord = UnderlineWholeWordRegexPrefix + Regex.Escape( matchedWord.ToLowerInvariant() ) +
        UnderlineWholeWordRegexSuffix;

      foreach( Match match in Regex.Matches( text.ToLowerInvariant(), matchedWord ) )
      {
        occurrence++;
        if( match.Groups[1].Index >= index )
        {
          break;
        }
      }

      return occurrence;
    }

    /// <summary>
    /// Works in the opposite direction to FindOccurrenceOfWord: it returns where the given 1-based
    /// whole-word match starts in the lowercased text. When there are fewer matches it returns 0,
    /// which looks the same as a match at the very start.
    /// </summary>
    protected static int FindIndexOfWordGivenOccurrence( string text, string word, int occurrence )
    {
      var returnIndex = 0;
      var currentIteration = 0;
      word = UnderlineWholeWordRegexPrefix + Regex.Escape( word.ToLowerInvariant() ) + UnderlineWholeWordRegexSuffix;

      foreach( Match match in Regex.Matches( text.ToLowerInvariant(), word ) )
      {
        currentIteration++;
        if( currentIteration == occurrence )
        {
          returnIndex = match.Groups[1].Index;
          break;
        }
      }

      return returnIndex;
    }

    /// <summary>
    /// Destroys every underline object from the previous call and clears the tracked occurrences
    /// before underlining each given item, so the result reflects only the items passed in this
    /// call.
    /// </summary>
    public void PlaceUnderlines( IEnumerable<TextOccurrence> itemsToBeUnderlined, float widthOfASpace,
      string formattedText, Color foregroundColor, WordBounds wordBounds, bool visible = true )
    {
      if( _underlineObjects == null )
      {
        _underlineObjects = new List<GameObjectBase>( 20 );
      }
      else
      {
        // Null entries in the list are skipped before destroying.
        foreach( var underlineObject in _underlineObjects.Where( underlineObject => underlineObject != null ) )
        {
          underlineObject.Destroy();
        }
        _underlineObjects.Clear();

        _underlineOccurrences.Clear();
      }

      foreach( var textOccurrence in itemsToBeUnderlined )
      {
        UnderlineText( textOccurrence, widthOfASpace, formattedText, foregroundColor, wordBounds, visible );
      }
    }

    /// <summary>
    /// Destroys the children named for this occurrence and stops tracking it. Returns true if at
    /// least one such child was found.
    /// </summary>
    public bool DeUnderlineText( TextOccurrence textOccurrence )
    {
      var returnValue = false;
      var children = _parentGameObject.FindChildren( UnderlineGameObjectName( textOccurrence ) );

      foreach( var gameObject in children )
      {
        gameObject.Destroy();
        _underlineOccurrences.Remove( textOccurrence );
        returnValue = true;
      }

      return returnValue;
    }

    /// <summary>
    /// Destroys the children that FindChildren returns for the shared suffix alone. All tracked
    /// occurrences are cleared even when nothing was found, and the method returns true if anything
    /// was destroyed.
    /// </summary>
    public bool DeUnderlineText()
    {
      var returnValue = false;
      var children = _parentGameObject.FindChildren( UnderlinedGameObjectPostfix );

      foreach( var gameObject in children )
      {
        gameObject.Destroy();
        returnValue = true;
      }

      _underlineOccurrences.Clear();

      return returnValue;
    }

    /// <summary>
    /// Determine the location of this textOccurrence within the formattedText, and then underline it.
    /// </summary>
    /// <param name="textOccurrence">A TextOccurence to be underlined</param>
    /// <param name="widthOfASpace"></param>
    /// <param name="formattedText"></param>
    /// <param name="foregroundColor"></param>
    /// <param name="wordBounds"></param>
    /// <param name="visible"></param>
    public bool UnderlineText( TextOccurrence textOccurrence, float widthOfASpace, string formattedText,
      Color foregroundColor, WordBounds wordBounds, bool visible = true )
    {
      // Gives one rect per visual line the phrase spans. An empty list creates nothing and the
      // method returns false.
      var areaList = DetermineBoundingTextArea( textOccurrence, formattedText, wordBounds );
      var returnValue = false;
      foreach( var area in areaList )
      {
        // A default rect ends the loop at once and keeps whatever underline objects were already
        // created.
        if( area == default( Rect ) )
        {
          return returnValue;
        }
        //Create the GameObjectBase

        var underlineObject = _gameObjectFactory.Create();

        float thickness;
        // Thickness is the whole-number part of the height times the multiplier, and the
        // fractional rest shifts the line's y. Example: height 30 gives 2.045…, so the thickness
        // is 2 and the leftover is 0.045….
        var tempVar = area.Height * UnderlineThicknessMultiplier;
        thickness = (float) Math.Floor( tempVar );
        var leftover = tempVar - thickness;

        underlineObject.Name = UnderlineGameObjectName( textOccurrence );
        underlineObject.Transform.Parent = _parentGameObject.Transform;
        // Positions are in the parent's local space, so the rect coordinates are divided by the
        // parent's scale. x starts half a space to the right of the rect's left edge, and y is the
        // negated bottom edge plus the leftover.
        var x = ( (float) area.Left ) / _parentGameObject.Transform.LocalScale.y + widthOfASpace / 2.0f;
        var y = (float) ( ( leftover - area.Bottom ) / ( _parentGameObject.Transform.LocalScale.y ) );
        underlineObject.Transform.LocalPosition = new UnityEngine.Vector3( x, y );
        underlineObject.Transform.LocalScale = new UnityEngine.Vector3( 1.0f, 1.0f, 1.0f );

        var line = underlineObject.Component<ILineRenderer>();

        line.UseWorldSpace = false;
        line.CastShadows = false;
        line.ReceiveShadows = false;
        line.Material = _materialFactory.Create( "Materials/TransparentSpriteMaterial" );
        // The colour is set on both the material and the line's start and end colours.
        line.Material.Color = foregroundColor.ToUnityColor();
        line.SetWidth( thickness, thickness );
        line.SetColors( foregroundColor.ToUnityColor(), foregroundColor.ToUnityColor() );

        // Draws a two-point line from the object's origin to the rect's width minus one space
        // width, divided by the parent's x scale. Combined with the half-space start shift, this
        // insets the line by half a space at each end.
        line.SetVertexCount( 2 );
        line.SetPosition( 0, UnityEngine.Vector3.zero );
        line.SetPosition( 1,
          new UnityEngine.Vector3( (float) ( area.Width - widthOfASpace ) / _parentGameObject.Transform.LocalScale.x, 0.0f ) );
        line.Enabled = visible;
        // An entry is added for each created rect, so a phrase spanning several lines gets several
        // objects but only one occurrence entry.
        _underlineOccurrences.Add( textOccurrence );
        _underlineObjects.Add( underlineObject );
        returnValue = true;
      }
      return returnValue;
    }

    /// <summary>
    /// Recolours the start and end colours of the existing underline lines. The material colour set
    /// in UnderlineText stays as it was.
    /// </summary>
    public void MatchTextColor( Color color )
    {
      var children = _parentGameObject.FindChildren( UnderlinedGameObjectPostfix );

      foreach( var child in children )
      {
        var line = child.Renderer as ILineRenderer;
        if( line != null )
        {
          line.SetColors( color.ToUnityColor(), color.ToUnityColor() );
        }
      }
    }

    /// <summary>
    /// Shows or hides the existing underlines without destroying them. Children whose renderer is
    /// not a line renderer are skipped.
    /// </summary>
    public void MatchTextVisibility( bool visible )
    {
      var children = _parentGameObject.FindChildren( UnderlinedGameObjectPostfix );

      foreach( var child in children )
      {
        var line = child.Renderer as ILineRenderer;
        if( line != null )
        {
          line.Enabled = visible;
        }
      }
    }

    /// <summary>
    /// Merges the bounds of the phrase's words into one rect per line. The phrase's start index
    /// comes from its occurrence number. Each word's own occurrence is then counted up to that
    /// index, and the first rect stored under that word and occurrence in wordBounds is used.
    /// Example: word rects A (y 0, width 40), B (y 0, width 30) and C (y 20, width 50) give [A
    /// widened to 70, C].
    /// </summary>
    protected List<Rect> DetermineBoundingTextArea( TextOccurrence textOccurrence, string completeText, WordBounds wordBounds )
    {
      // Newlines become spaces, so a phrase that wraps across lines still matches as one phrase.
      var lowerText = completeText.Replace( "\n", " " ).ToLowerInvariant();
      var returnValue = new List<Rect>();

      //pad punctuation with spaces; spaces, newlines and dashes become wordbreaks
      var words = Regex.Replace( textOccurrence.Text, @"([,\.!\?""\(\)])", " $1 " ).Split( new[]{
        ' ', '\n', '-', '—'
      } ).ToList();
      // Example: "Hi, there" is padded to "Hi ,  there" and, once empty entries are removed,
      // splits into "Hi", "," and "there".
      words.RemoveAll( string.IsNullOrEmpty );

      if( words.Count == 0 )
      {
        return returnValue;
      }

      // Uses the phrase as ParseUnderlines recorded it, and FindIndexOfWordGivenOccurrence
      // lowercases it again.
      var index = FindIndexOfWordGivenOccurrence( lowerText, textOccurrence.Text, textOccurrence.Occurrence );

      //Use the first bounding rect found for the first word
      List<Rect> firstWordOccurrences;
      wordBounds.TryGetValue( new WordOccurrence( words[0].ToLowerInvariant(), FindOccurrenceOfWord( lowerText, words[0], index ) ), out firstWordOccurrences );

      Rect currentWordRect;
      if( firstWordOccurrences == null || firstWordOccurrences.Count == 0 )
      {
        currentWordRect = default(Rect);
      }
      else
      {
        currentWordRect = firstWordOccurrences[0];
      }

      if( currentWordRect == default(Rect) )
      {
        //Doesn't contain the first word, so return empty list
        return returnValue;
      }

      if( words.Count > 1 )
      {
        for( var i = 1; i < words.Count; i++ )
        {
          List<Rect> additionalWordOccurrences;
          wordBounds.TryGetValue( new WordOccurrence( words[i].ToLowerInvariant(), FindOccurrenceOfWord( lowerText, words[i], index ) ), out additionalWordOccurrences );

          Rect additionalWordRect;
          if( additionalWordOccurrences == null || additionalWordOccurrences.Count == 0 )
          {
            additionalWordRect = default(Rect);
          }
          else
          {
            additionalWordRect = additionalWordOccurrences[0];
          }

          if( additionalWordRect == default(Rect) ) //couldn't find the word, so skip it and assume the bounds are okay
          {
            continue;
          }

          // A larger Y means a later line, so the finished line rect is saved and this word starts
          // the next one. Otherwise only the width grows, and the first word's X and height are
          // kept.
          if( additionalWordRect.Y > currentWordRect.Y )
          {
            //this is the case where this word is on a different line than the last word
            returnValue.Add( currentWordRect );
            currentWordRect = additionalWordRect;
          }
          else
          {
            currentWordRect.Width += additionalWordRect.Width;
          }
        }
      }

      // The rect of the last line, or the only line, is always added.
      returnValue.Add( currentWordRect );

      return returnValue;
    }

    /// <summary>
    /// Example: ("cat", 2) becomes "cat2_underline". The de-underline and restyle methods find the
    /// objects by this full name or by its suffix.
    /// </summary>
    private string UnderlineGameObjectName( TextOccurrence textOccurrence )
    {
      return textOccurrence.Text + textOccurrence.Occurrence + UnderlinedGameObjectPostfix;
    }
  }

  /// <summary>
  /// Identifies a tagged phrase by its lowercased text and its 1-based whole-word occurrence. Being
  /// a struct, it compares by field values, so equal pairs collapse into one entry in the hash
  /// sets.
  /// </summary>
  public struct TextOccurrence
  {
    public readonly string Text;
    public readonly int Occurrence;

    public TextOccurrence( string text, int occurrence )
    {
      Text = text;
      Occurrence = occurrence;
    }
  }
}
