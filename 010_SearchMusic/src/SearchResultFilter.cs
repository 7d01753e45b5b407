using System;
using System.Collections.Generic;
using System.Text;

using System.ComponentModel;

namespace SearchMusic
{
  /// <summary>
  /// Tracks pass when their artist or title matches Text and at least one of their search results
  /// passes the search-result rules; search results are judged on bitrate, media type, collection
  /// origin, exact words and text.
  /// </summary>
  public sealed class SearchResultFilter : ISearchResultFilter
  {
    string text;
    bool matchOnlyTitle;
    bool isAudioAllowed;
    bool isVideoAllowed;
    bool exactMatch;
    ushort minBitrate;
    string exactText;
    List<string> exactWords;
    bool showTracksFromMusicCollection;
    bool showNotAvailableTracks;
    ushort mediaType;
    bool showTracksWithoutSearchResults;

    /// <summary>
    /// Lowercases the text and splits on every char that is not a letter or digit, keeping
    /// duplicates. For example, "Hello, World-2" gives ["hello", "world", "2"], and empty text
    /// gives an empty list.
    /// </summary>
    List<string> ExtractWordsFromText(string text)
    {
      List<string> result = null;
      StringBuilder wordAccumulator = null;
      string lowercaseText = null;

      result = new List<string>();
      wordAccumulator = new StringBuilder(text.Length);
      lowercaseText = text.ToLower();

      for (int i = 0; i < lowercaseText.Length; i++)
      {
        char c = lowercaseText[i];

        if (char.IsLetterOrDigit(c))
        {
          wordAccumulator.Append(c);
        }
        else
        {
          if (wordAccumulator.Length > 0)
          {
            result.Add(wordAccumulator.ToString());
            wordAccumulator.Length = 0;
          }
        }
      }

      if (wordAccumulator.Length > 0)
      {
        result.Add(wordAccumulator.ToString());
      }

      return result;
    }

    /// <summary>
    /// Every word of ExactText must appear as a whole word somewhere in text, in any order. An
    /// empty exactWords list always returns true.
    /// </summary>
    bool FilterExactMatch(string text)
    {
      List<string> exactmatchCompareWords = null;

      exactmatchCompareWords = ExtractWordsFromText(text);

      foreach (string wordToFind in exactWords)
      {
        if (!exactmatchCompareWords.Contains(wordToFind))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Only ExactMatch, MinBitrate, ShowTracksFromMusicCollection, ShowNotAvailableTracks and Media
    /// raise this event; the other setters change state silently.
    /// </summary>
    protected void Notify(string propName)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
      }
    }
    
    public SearchResultFilter()
    {
      this.exactWords = new List<string>();
      this.MatchOnlyTitle = false;
      // The Media setter only derives the audio/video flags when the value differs from the
      // current one. mediaType starts at 0, so 2 takes effect here and allows both audio and
      // video.
      this.Media = 2;
      this.ShowNotAvailableTracks = true;
      this.ShowTracksFromMusicCollection = false;
      this.ShowTracksWithoutSearchResults = false;
    }

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    /// <value>The text.</value>
    public string Text
    {
      get
      {
        return (this.text);
      }
      set
      {
        // Stored lowercased so the Contains checks against lowercased artist and title ignore
        // case; null counts as empty.
        this.text = (value ?? "").ToLower();
      }
    }
    
    /// <summary>
    /// Gets or sets a value indicating whether [match only title].
    /// </summary>
    /// <value><c>true</c> if [match only title]; otherwise, <c>false</c>.</value>
    public bool MatchOnlyTitle
    {
      get
      {
        return matchOnlyTitle;
      }

      set
      {
        matchOnlyTitle = value;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is search result audio allowed.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is search result audio allowed; otherwise, <c>false</c>.
    /// </value>
    public bool IsAudioAllowed
    {
      get
      {
        return this.isAudioAllowed;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is search result video allowed.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is search result video allowed; otherwise, <c>false</c>.
    /// </value>
    public bool IsVideoAllowed
    {
      get
      {
        return this.isVideoAllowed;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [exact match].
    /// </summary>
    /// <value><c>true</c> if [exact match]; otherwise, <c>false</c>.</value>
    public bool ExactMatch
    {
      get
      {
        return this.exactMatch;
      }
      set
      {
        this.exactMatch = value;

        this.Notify("ExactMatch");
      }
    }
    
    /// <summary>
    /// Gets or sets the min bit rate.
    /// </summary>
    /// <value>The min bit rate.</value>
    public ushort MinBitrate
    {
      get
      {
        return this.minBitrate;
      }

      set
      {
        this.minBitrate = value;
        this.Notify("MinBitrate");
      }
    }

    /// <summary>
    /// Gets or sets the search result exact text.
    /// </summary>
    /// <value>The search result exact text.</value>
    public string ExactText
    {
      get
      {
        return (this.exactText);
      }

      set
      {
        this.exactText = value ?? "";
        this.exactWords = ExtractWordsFromText(this.exactText);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [show tracks from music collection].
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [show tracks from music collection]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowTracksFromMusicCollection
    {
      get
      {
        return this.showTracksFromMusicCollection;
      }
      set
      {
        this.showTracksFromMusicCollection = value;
        this.Notify("ShowTracksFromMusicCollection");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [show not available tracks].
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [show not available tracks]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowNotAvailableTracks
    {
      get
      {
        return this.showNotAvailableTracks;
      }
      set
      {
        this.showNotAvailableTracks = value;
        this.Notify("ShowNotAvailableTracks");
      }
    }

    /// <summary>
    /// Gets or sets the media.
    /// </summary>
    /// <value>The media.</value>
    public ushort Media
    {
      get
      {
        return this.mediaType;
      }
      set
      {
        // Derived flags: 0 allows video only, 1 allows audio only, and 2 or more allows both.
        if (this.mediaType != value)
        {
          this.mediaType = value;
          this.isAudioAllowed = this.mediaType > 0;
          this.isVideoAllowed = this.mediaType != 1;
          this.Notify("Media");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [show tracks without search results].
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [show tracks without search results]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowTracksWithoutSearchResults
    {
      get
      {
        return this.showTracksWithoutSearchResults;
      }
      set
      {
        this.showTracksWithoutSearchResults = value;
      }
    }
    
    /// <summary>
    /// Filters the item.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns></returns>
    public bool FilterItem(object item)
    {
      bool result;
      ITrack track = null;
      ISearchResult searchResult = null;
      string searchResultNormalized = null;

      track = item as ITrack;
      if (track != null)
      {
        // A track with no search results is dropped here when ShowNotAvailableTracks is false.
        if (!this.ShowNotAvailableTracks && 0 == track.SearchResults.Count)
        {
          result = false;
        }
        else if (this.ExactMatch && this.exactWords.Count > 0 && !FilterExactMatch(track.ToString().ToLower()))
        {
          // The exact words are checked against the track's ToString text, not against its artist
          // and title fields.
          result = false;
        }
        else
        {
          // Starts true so that an empty Text matches every track.
          bool foundOne = true;

          if (!string.IsNullOrEmpty(this.Text))
          {
            if (this.MatchOnlyTitle)
            {
              foundOne = track.Title.ToLower().Contains(this.Text);
            }
            else
            {
              foundOne = (track.Artist.ToLower().Contains(this.Text) || track.Title.ToLower().Contains(this.Text)) ? true : false;
            }
          }

          if (foundOne)
          {
            // Signal success if we want to show tracks without search results or if this track has no search results.
            if (this.ShowTracksWithoutSearchResults)
            {
              result = true;
            }
            else if (0 == track.SearchResults.Count)
            {
              result = true;
            }
            else
            {
              // Each result goes back through FilterItem, so bitrate, media, collection and
              // exact-word rules apply to it. Text is matched again against the result's own
              // artist and normalized title.
              foreach (ISearchResult currentSearchResults in track.SearchResults)
              {
                // When ANY search result within this track matches, we have a match.
                if (this.FilterItem(currentSearchResults))
                {
                  return true;
                }
              }

              // This track didn't match after we looked at all search results.
              result = false;
            }
          }
          else
          {
            // This track didn't match artist or track title.
            result = false;
          }
        }
      }
      else
      {
        // item must be an ITrack or an ISearchResult; any other type leaves searchResult null and
        // fails on the next line.
        searchResult = item as ISearchResult;

        if (!this.ShowTracksFromMusicCollection && searchResult.IsMusicCollectionSearchResult)
        {
          result = false;
        }
        else if ((0 < searchResult.Bitrate) && (searchResult.Bitrate < this.MinBitrate))
        {
          // A bitrate of 0 bypasses the minimum. With MinBitrate 128, bitrates 0 and 128 pass and
          // 96 fails.
          result = false;
        }
        else
        {
          if (this.ExactMatch && (this.exactWords.Count > 0))
          {
            // The space keeps the last artist word and the first title word apart. For example,
            // "abc" and "def" give "abc def", not "abcdef".
            searchResultNormalized = (searchResult.Artist + " ") + searchResult.NormalizedTitle;
            if (!FilterExactMatch(searchResultNormalized.ToLower()))
            {
              return false;
            }
          }

          // Check search result media (audio/video).
          if (searchResult.IsVideo)
          {
            if (!this.IsVideoAllowed)
            {
              return false;
            }
          }
          else
          {
            if (!this.IsAudioAllowed)
            {
              return false;
            }
          }

          // An empty Text lets every result through once the earlier checks have passed.
          if (string.IsNullOrEmpty(this.Text))
          {
            result = true;
          }
          else if (this.MatchOnlyTitle)
          {
            // only compare the track title
            result = searchResult.NormalizedTitle.ToLower().Contains(this.Text);
          }
          // compare the artist and the title
          else if (searchResult.Artist.ToLower().Contains(this.Text) || searchResult.NormalizedTitle.ToLower().Contains(this.Text))
          {
            result = true;
          }
          else
          {
            result = false;
          }
        }
      }

      return result;
    }
  }
}
