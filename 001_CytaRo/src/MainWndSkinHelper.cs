/*
 * Reads layout sizes, corner bitmaps, background images, buttons and window-shape regions for the
 * main window from skin sections, and applies them to the window's borders and grids.
 * CMainWndSkinHelper keeps sizes, corner images and region handles between calls, which sets the
 * call order. InitGridSizes must run before SkinControls and CalculateFullScreenMargin,
 * CacheBitmaps before ApplyCorners, and InitWindowRegionInfo before UpdateMainWndRegion.
 * ApplyCorners and UpdateMainWndRegion choose variants per visibility state and return without
 * change when their cached data is absent. InitGridSizes, CacheBitmaps and SkinMainWnd log
 * failures and return false.
 */
using System;
using System.Windows;
using System.Windows.Media;
using BelsaTra.SkinParser;
using BelsaTra.Utils;
using BelsaTra.Types;


namespace CytaRo
{

	/// <summary>
	/// Holds the top and bottom shape regions for the full, tabs-only and MP-only layouts, plus the
	/// heights of the top and bottom shaped strips. CMainWndSkinHelper deletes these handles before
	/// it replaces them.
	/// </summary>
	internal class CMainWndRegions
	{
	
		public /*HRGN*/ IntPtr
			m_rgnTopAll, 
			m_rgnTopTabs, 
			m_rgnTopMP, 
			m_rgnBottomAll, 
			m_rgnBottomTabs, 
			m_rgnBottomMP;

		public int
			m_nTopRegionHeight, 
			m_nBottomRegionHeight;
	};

	internal class CCornerBitmaps
	{

		// index 0 is normal, index 1 is 'fold and adapt'
		public System.Windows.Media.Imaging.BitmapImage[] 
			biTopLeft,
			biTopRight,
			biBottomLeft,
			biBottomRight;

		/// <summary>
		/// These are indices into each corner array, and ApplyCorners picks one per corner from the
		/// visibility state.
		/// </summary>
		static public int
			const_normal_corner = 0,
			const_fold_adapt_corner = 1;

		/// <summary>
		/// Each array has exactly two slots, one for each index, and the slots stay null until
		/// CacheBitmaps fills them.
		/// </summary>
		public CCornerBitmaps()
		{
			biTopLeft		= new System.Windows.Media.Imaging.BitmapImage[2];
			biTopRight		= new System.Windows.Media.Imaging.BitmapImage[2];
			biBottomLeft	= new System.Windows.Media.Imaging.BitmapImage[2];
			biBottomRight	= new System.Windows.Media.Imaging.BitmapImage[2];
		}

	};

	/// <summary>
	/// Skins the one window it is built for, and its state lives in the instance fields below.
	/// </summary>
	internal class CMainWndSkinHelper
	{

		MainWnd m_wnd;

		static private string
			SDF_NAME_TORMERA_NORMAL = "tormera",
			SDF_NAME_TORMERA_CMP = "tormera";

		CMainWndRegions m_regions = null;
		CCornerBitmaps m_cornerBitmaps = null;


		/// <summary>
		/// InitGridSizes stores these values. The full-screen margins are already scaled by the
		/// vertical DPI ratio, but the desired sizes are not.
		/// </summary>
		int
			m_nDesiredWidth, 
			m_nDesiredHeight,
			m_nTopFullScreenMargin, 
			m_nBottomFullScreenMargin,
			m_nMinHeight,
			m_nPPQUnfoldHeight,
			m_nEncodingProfilesHeightDiff,
			m_nMainTabGridMinHeight;


		internal CMainWndSkinHelper(MainWnd wnd)
		{
			m_wnd = wnd;
		}

		/// <summary>
		/// Reads sizes from the common section, taking only borderTop_left_width from the
		/// view-specific section, and sets the window and grid dimensions. It returns false at the
		/// first missing required key, and any assignments made before that stay in place.
		/// </summary>
		internal bool InitGridSizes(CSkin skin, string specificViewSection, string section)
		{

			try
			{

				CMeaningBuilder mb = skin.GetSkinParser().GetMeaningfulSection(SDF_NAME_TORMERA_NORMAL,section);
				CMeaningBuilder mbi = mb;

				// When both names match, the common builder is reused and the section is not
				// parsed twice.
				if (specificViewSection != section)
				{
					mbi = skin.GetSkinParser().GetMeaningfulSection(SDF_NAME_TORMERA_NORMAL, specificViewSection);
				};

				if (mb == null || mbi == null)
					return false;


				XYType xy = mb.GetXY("size_min");

				if (xy!=null)
				{
					// The minimum height is scaled, then clamped to the screen. For example, 700
					// at ratio 1.25 gives 875, which becomes 768 on a screen 768 high.
					xy.y *= m_wnd.dpiYRatioMain;

					if (SystemParameters.PrimaryScreenHeight < xy.y)
					{
						xy.y   = SystemParameters.PrimaryScreenHeight;
					}

					m_nMinHeight = xy.intY();
					m_wnd.MinHeight = m_nMinHeight;
				}

				xy = mb.GetXY("size_desired");
				if (xy == null)
				return false;

				// Width and Height are set unscaled here so the border arithmetic below works in
				// skin units. They are multiplied by the DPI ratios only at the end.
				m_wnd.Width = xy.x;				
				m_wnd.Height = xy.y;				
				
				m_nDesiredWidth = xy.intX();		
				m_nDesiredHeight = xy.intY();

				Nullable< Int32Rect > r2 = mb.Get4Ints("rect_without_borders");
				if (r2 == null)
					return false;

				// Negative offsets are rejected before they are used as sizes.
				if (r2.Value.X < 0) return false;				
				m_wnd.borderLeft.Width = r2.Value.X;
				
				if (r2.Value.Y < 0) return false;				
				m_wnd.borderTop.Height = r2.Value.Y;

				// The right and bottom borders take what the inner rectangle leaves over. For
				// example, width 800, left 10 and inner width 780 give a right border of 10.
				m_wnd.borderRight.Width = m_wnd.Width - m_wnd.borderLeft.Width - r2.Value.Width;
				m_wnd.borderBottom.Height = m_wnd.Height - m_wnd.borderTop.Height - r2.Value.Height;

				Nullable< int > i = mbi.GetInt("borderTop_left_width");
				if (i == null) return false;				
				m_wnd.gridTitleLeft.Width = i.Value;

				i = mb.GetInt("borderBottom_left_width");
				if (i == null) return false;				
				m_wnd.borderBottomLeft.Width = i.Value;

				i = mb.GetInt("tab_width");
				if (i == null) return false;				
				m_wnd.gridLeftFrame.Width = i.Value;

				i = mb.GetInt("borderLeft_top_height");
				if (i == null) return false;				
				m_wnd.borderLeftTop.Height = i.Value;

				i = mb.GetInt("borderLeft_bottom_height");
				if (i == null) return false;				
				m_wnd.borderLeftBottom.Height = i.Value;

				i = mb.GetInt("borderRight_top_height");
				if (i == null) return false;				
				m_wnd.borderRightTop.Height = i.Value;

				i = mb.GetInt("borderRight_bottom_height");
				if (i == null) return false;				
				m_wnd.borderRightBottom.Height = i.Value;

				i = mb.GetInt("rect_tab_buttons_height");
				if (i == null) return false;				
				m_wnd.gridTabButtons.Height = i.Value;
				
				i = mb.GetInt("convert_basic_height");
				if (i == null) return false;				
				m_wnd.gridBasicEncodingProfiles.Height = i.Value;
				
				i = mb.GetInt("convert_advanced_height");
				if (i == null) return false;				
				m_wnd.gridAdvancedEncodingProfiles.Height = i.Value;
				
				i = mb.GetInt("ppq_unfold_height");
				if (i == null) return false;				
				m_nPPQUnfoldHeight = i.Value;
				m_wnd.gridPostProcessing.Height = i.Value;

				i = mb.GetInt("status_height");
				if (i == null) return false;				
				m_wnd.gridStatusTabs.Height = i.Value;

				i = mb.GetInt("bottom_buttons_height");
				if (i == null) return false;				
				m_wnd.gridBottom.Height = i.Value;
				m_wnd.gridBottom2.Height = i.Value;
				
				i = mb.GetInt("top_extra_border_fullscreen");
				// This key is optional, and without it there is no extra full-screen margin.
				m_nTopFullScreenMargin = (i==null) ? 0 : Convert.ToInt32(i.Value * m_wnd.dpiYRatioMain); 

				i = mb.GetInt("bottom_extra_border_fullscreen");
				m_nBottomFullScreenMargin = (i==null) ? 0 : Convert.ToInt32(i.Value * m_wnd.dpiYRatioMain); 

				// we need encoding_profiles_adv_height - encoding_profiles_basic_height here
				i = mb.GetInt("encoding_profiles_adv_height");
				// If the basic height is missing, the difference keeps the full advanced value and
				// the unfold height is reset to 0. If the advanced height is missing, the
				// difference keeps its previous value.
				if (i != null)
				{
					m_nEncodingProfilesHeightDiff = i.Value;
					i = mb.GetInt("encoding_profiles_basic_height");
					if (i != null)
					{
						m_nEncodingProfilesHeightDiff -= i.Value;
					}
					else
					{
						m_nPPQUnfoldHeight = 0;
						Logger.Instance().WriteLog(LogLevels.llError, "Error: encoding_profiles_basic_height not defined");
					}
				}
				else
				{
					Logger.Instance().WriteLog(LogLevels.llError, "Error: encoding_profiles_adv_height not defined");
				}
	
				// This key is optional, and without it the previous value is kept (0 at first).
				i = mb.GetInt("min_height_tab");
				if (i != null)
				{
					m_nMainTabGridMinHeight = i.Value;
				}

				// the next variable needs no error checking (it is optional)
				i = mb.GetInt("heightPPQSplitter");
				m_wnd.gridPPQSplitter.Height = (i==null) ? 0 : i.Value;

				
				// Scaling is done last, so any early return above leaves the window at its
				// unscaled size.
				m_wnd.Width *= m_wnd.dpiXRatioMain;
				m_wnd.Height *= m_wnd.dpiYRatioMain;

				return true;

			}
			catch (Exception e)
			{
				// Any exception, such as one from the parser, is logged and reported as false.
				Logger.Instance().WriteLog(LogLevels.llCritical, "Error in InitGridSizes: " + e.Message);
				return false;
			}
		}

		/// <summary>
		/// Loads both variants of every corner from the section into a new CCornerBitmaps. For the
		/// left corners the second variant is the MP-only image, and for the right corners it is
		/// the tab-only image, matching how ApplyCorners chooses them.
		/// </summary>
		internal bool CacheBitmaps(CSkin skin, string section)
		{

			try
			{
				m_cornerBitmaps = new CCornerBitmaps();

				m_cornerBitmaps.biTopLeft[0]     = skin.GetSkinImage(SDF_NAME_TORMERA_NORMAL, "tormera", section, "bmp_borderLeft_top");
				m_cornerBitmaps.biTopLeft[1]     = skin.GetSkinImage(SDF_NAME_TORMERA_NORMAL, "tormera", section, "bmp_borderLeft_top_MPOnly");

				m_cornerBitmaps.biBottomLeft[0]  = skin.GetSkinImage(SDF_NAME_TORMERA_NORMAL, "tormera", section, "bmp_borderLeft_bottom");
				m_cornerBitmaps.biBottomLeft[1]  = skin.GetSkinImage(SDF_NAME_TORMERA_NORMAL, "tormera", section, "bmp_borderLeft_bottom_MPOnly");

				m_cornerBitmaps.biTopRight[0]    = skin.GetSkinImage(SDF_NAME_TORMERA_NORMAL, "tormera", section, "bmp_borderRight_top");
				m_cornerBitmaps.biTopRight[1]    = skin.GetSkinImage(SDF_NAME_TORMERA_NORMAL, "tormera", section, "bmp_borderRight_top_TabOnly");

				m_cornerBitmaps.biBottomRight[0] = skin.GetSkinImage(SDF_NAME_TORMERA_NORMAL, "tormera", section, "bmp_borderRight_bottom");
				m_cornerBitmaps.biBottomRight[1] = skin.GetSkinImage(SDF_NAME_TORMERA_NORMAL, "tormera", section, "bmp_borderRight_bottom_TabOnly");

				return true;

			}
			catch (Exception e)
			{
				Logger.Instance().WriteLog(LogLevels.llCritical, "Error in CacheBitmaps: " + e.Message);
				return false;
			}


		}

		/// <summary>
		/// Sets the four corner backgrounds for a visibility state, and does nothing until
		/// CacheBitmaps has run. A missing image becomes a solid HotPink brush.
		/// </summary>
		internal void ApplyCorners(enumMainVisibilityStates state)
		{
			if (m_cornerBitmaps == null) return;

			int 
				nTopLeftCorner = 0,
				nBottomLeftCorner = 0,
				nTopRightCorner = 0,
				nBottomRightCorner = 0;

			switch (state)
			{
				case enumMainVisibilityStates.mvsTabsAndMP: 
				case enumMainVisibilityStates.mvsMO:
					nTopLeftCorner = CCornerBitmaps.const_normal_corner;
					nTopRightCorner = CCornerBitmaps.const_normal_corner;
					nBottomLeftCorner = CCornerBitmaps.const_normal_corner;
					nBottomRightCorner = CCornerBitmaps.const_normal_corner;
					break;

				// With only tabs shown, the right-side corners switch to their second variant.
				case enumMainVisibilityStates.mvsTabsOnly: 
					nTopLeftCorner = CCornerBitmaps.const_normal_corner;
					nTopRightCorner = CCornerBitmaps.const_fold_adapt_corner;
					nBottomLeftCorner = CCornerBitmaps.const_normal_corner;
					nBottomRightCorner = CCornerBitmaps.const_fold_adapt_corner;
					break;

				// With only MP shown, the left-side corners switch to their second variant.
				case enumMainVisibilityStates.mvsMPOnly: 
					nTopLeftCorner = CCornerBitmaps.const_fold_adapt_corner;
					nTopRightCorner = CCornerBitmaps.const_normal_corner;
					nBottomLeftCorner = CCornerBitmaps.const_fold_adapt_corner;
					nBottomRightCorner = CCornerBitmaps.const_normal_corner;
					break;

				default:
					// An unknown state leaves the corner backgrounds unchanged.
					Logger.Instance().WriteLog(LogLevels.llError, "Unexpected state in ApplyCorners");
					return;
			}

			// Top Left corner
			m_wnd.borderLeftTop.Background = 
				(m_cornerBitmaps.biTopLeft[nTopLeftCorner] != null) ?
				(Brush)new ImageBrush(m_cornerBitmaps.biTopLeft[nTopLeftCorner]) : 
				new SolidColorBrush(System.Windows.Media.Colors.HotPink);

			// Bottom Left corner
			m_wnd.borderLeftBottom.Background = 
				(m_cornerBitmaps.biBottomLeft[nBottomLeftCorner] != null) ?
					(Brush)new ImageBrush(m_cornerBitmaps.biBottomLeft[nBottomLeftCorner]) : 
					new SolidColorBrush(System.Windows.Media.Colors.HotPink);

			// Top Right corner
			m_wnd.borderRightTop.Background = 
				(m_cornerBitmaps.biTopRight[nTopRightCorner] != null) ?
					(Brush)new ImageBrush(m_cornerBitmaps.biTopRight[nTopRightCorner]) : 
					new SolidColorBrush(System.Windows.Media.Colors.HotPink);
			// Bottom Right corner
			m_wnd.borderRightBottom.Background = 
				(m_cornerBitmaps.biBottomRight[nBottomRightCorner] != null) ?
					(Brush)new ImageBrush(m_cornerBitmaps.biBottomRight[nBottomRightCorner]) : 
					new SolidColorBrush(System.Windows.Media.Colors.HotPink);
	
		}

		/// <summary>
		/// Applies background images. Most come from the common section, and only the top-left
		/// title piece comes from the view-specific section, which must exist or the method returns
		/// false.
		/// </summary>
		internal bool SkinMainWnd(CSkin skin, string specificViewSection, string commonSection)
		{

			try
			{

				CMeaningBuilder mbi = skin.GetSkinParser().GetMeaningfulSection(SDF_NAME_TORMERA_NORMAL, specificViewSection);

				if (mbi == null)
					return false;

				// border middle left and right
				skin.ApplyBackgroundImage(m_wnd.borderLeftMid, SDF_NAME_TORMERA_NORMAL, "tormera", commonSection, "bmp_borderLeft_middle");
				skin.ApplyBackgroundImage(m_wnd.borderRightMid, SDF_NAME_TORMERA_NORMAL, "tormera", commonSection, "bmp_borderRight_middle");

				// more borders
				skin.ApplyBackgroundImage(m_wnd.gridTitleLeft, SDF_NAME_TORMERA_NORMAL, "tormera", specificViewSection, "bmp_borderTop_left");
				skin.ApplyBackgroundImage(m_wnd.gridTitleRight, SDF_NAME_TORMERA_NORMAL, "tormera", commonSection, "bmp_borderTop_right");
				skin.ApplyBackgroundImage(m_wnd.borderBottomLeft, SDF_NAME_TORMERA_NORMAL, "tormera", commonSection, "bmp_borderBottom_left");
				skin.ApplyBackgroundImage(m_wnd.borderBottomRight, SDF_NAME_TORMERA_NORMAL, "tormera", commonSection, "bmp_borderBottom_right");

				skin.ApplyBackgroundImage(m_wnd.gridTabButtons, SDF_NAME_TORMERA_NORMAL, "tormera", commonSection, "bmp_tabButtons");
				skin.ApplyBackgroundImage(m_wnd.gridBottom, SDF_NAME_TORMERA_NORMAL, "tormera", commonSection, "bmp_bottomButtons");

				skin.ApplyBackgroundImage(m_wnd.gridPPQSplitter, SDF_NAME_TORMERA_NORMAL, "tormera", commonSection, "bmp_splitter");

				// Sets the full-screen background color, using HotPink when the key is absent.
				System.Nullable< System.Windows.Media.Color> c = skin.GetSkinColors().GetColor(null, "color_tormera_fullscreen_background");
				m_wnd.fullScreenHelper.Background =  new SolidColorBrush( (c==null) ? System.Windows.Media.Colors.HotPink : c.Value);

				return true;

			}
			catch (Exception e)
			{
				Logger.Instance().WriteLog(LogLevels.llCritical, "Error in SkinMainWnd: " + e.Message);
				return false;
			}

		}

		/// <summary>
		/// Loads region data from the file named by the key's text and builds a region handle from
		/// it. Returns false when the section is missing, the key is empty, the bytes can't be read
		/// or region creation fails.
		/// </summary>
		private bool RegionFromKey(CSkin skin, string section, string key, out IntPtr region)
		{

			CMeaningBuilder mbi = skin.GetSkinParser().GetMeaningfulSection(SDF_NAME_TORMERA_NORMAL, section);

			// handles must be nulled on error!
			region = IntPtr.Zero;


			if (mbi == null)
			{
				Logger.Instance().WriteLog(LogLevels.llError, "Cannot create MeaningBuilder for '" + section + "'");
				return false;
			}

			string s = mbi.GetText(key);
			if (s == null || s == string.Empty)
			{
				Logger.Instance().WriteLog(LogLevels.llError, "Cannot create region. Key '" + key + "' is missing or empty.");
				return false;
			}

			BelsaTra.SkinParser.CFileLocator fl = 
				BelsaTra.SkinParser.CFileLocator.MakeFileLocator(SDF_NAME_TORMERA_NORMAL, s);


			byte[] data;
			long lSize;
			if (!skin.GetSkinResources().GetBytes(fl, out data, out lSize))
				return false;

			// The byte length is narrowed to int, and Convert.ToInt32 throws if it is outside the
			// int range.
			return GUIUtils.createRegion(data, Convert.ToInt32(lSize), ref region);
		}

	
		/// <summary>
		/// Replaces all six region handles and both strip heights from the section. On any failure
		/// it calls deleteObject on all six handles and clears m_regions, so UpdateMainWndRegion
		/// then leaves the window shape alone.
		/// </summary>
		internal void InitWindowRegionInfo(CSkin skin, string section)
		{

			try
			{

				// first delete old regions
				if (m_regions!=null)
				{
					GUIUtils.deleteObject( m_regions.m_rgnTopAll);
					GUIUtils.deleteObject( m_regions.m_rgnBottomAll);
					GUIUtils.deleteObject( m_regions.m_rgnTopMP);
					GUIUtils.deleteObject( m_regions.m_rgnBottomMP);
					GUIUtils.deleteObject( m_regions.m_rgnTopTabs);
					GUIUtils.deleteObject( m_regions.m_rgnBottomTabs);
				}

				// A new object starts with every handle at IntPtr.Zero, so any handle not yet
				// loaded when an error occurs is zero.
				m_regions = new CMainWndRegions();

				CMeaningBuilder mbi = skin.GetSkinParser().GetMeaningfulSection(SDF_NAME_TORMERA_NORMAL, section);

			
				Nullable< int > rcnt = mbi.GetInt("height_rgn_top");
				if (rcnt == null)
					throw new Exception("height_rgn_top undefined");

				m_regions.m_nTopRegionHeight = rcnt.Value; 

				rcnt = mbi.GetInt("height_rgn_bottom");
				if (rcnt == null)
					throw new Exception("height_rgn_bottom undefined");

				m_regions.m_nBottomRegionHeight = rcnt.Value; 
				

				// The regions are loaded in order, and the first failure throws and skips the
				// rest.
				if (!RegionFromKey(skin, section, "rgn_full_top", out m_regions.m_rgnTopAll))
					throw new Exception("rgn_full_top undefined");

				if (!RegionFromKey(skin, section, "rgn_full_bottom", out m_regions.m_rgnBottomAll))
					throw new Exception("rgn_full_bottom undefined");

				if (!RegionFromKey(skin, section, "rgn_tab_only_top", out m_regions.m_rgnTopTabs))
					throw new Exception("rgn_tab_only_top undefined");

				if (!RegionFromKey(skin, section, "rgn_tab_only_bottom", out m_regions.m_rgnBottomTabs))
					throw new Exception("rgn_tab_only_bottom undefined");

				if (!RegionFromKey(skin, section, "rgn_mp_only_top", out m_regions.m_rgnTopMP))
					throw new Exception("rgn_mp_only_top undefined");

				if (!RegionFromKey(skin, section, "rgn_mp_only_bottom", out m_regions.m_rgnBottomMP))
					throw new Exception("rgn_mp_only_bottom undefined");

		
			}
			catch (Exception e)
			{
				Logger.Instance().WriteLog(LogLevels.llCritical, "Error in InitWindowRegionInfo: " + e.Message);

				// on error delete all regions! 
				GUIUtils.deleteObject( m_regions.m_rgnTopAll);
				GUIUtils.deleteObject( m_regions.m_rgnBottomAll);
				GUIUtils.deleteObject( m_regions.m_rgnTopMP);
				GUIUtils.deleteObject( m_regions.m_rgnBottomMP);
				GUIUtils.deleteObject( m_regions.m_rgnTopTabs);
				GUIUtils.deleteObject( m_regions.m_rgnBottomTabs);

				m_regions = null;

				// concomitant consequence => no nice rounded corners
			}
		}

		/// <summary>
		/// Combines the state's top shape, a full-width rectangle between the two strips and the
		/// state's bottom shape into one region, then applies it. For example, with height 600, a
		/// top strip of 30 and a bottom strip of 40, the rectangle spans y 30 to 560 and the bottom
		/// shape is moved to y 560.
		/// </summary>
		internal void UpdateMainWndRegion(enumMainVisibilityStates mvs)
		{

			if (m_regions == null) return;

			// get the actual height and width
			int 
				actHeight	= Convert.ToInt32(m_wnd.ActualHeight / m_wnd.dpiYRatioMain),
				actWidth	= Convert.ToInt32(m_wnd.Width / m_wnd.dpiXRatioMain);

			// The sizes above are divided by the DPI ratios to match the unscaled strip heights.
			// The region starts empty, and each step below merges into it.
			IntPtr rgn = GUIUtils.CreateRectRgn(0,0,0,0);

			switch (mvs)
			{

			case enumMainVisibilityStates.mvsTabsAndMP:
			case enumMainVisibilityStates.mvsMO:
				GUIUtils.copyCombineRgn(m_regions.m_rgnTopAll, 0, 0, rgn);
				GUIUtils.createCombineRectRgn(0, m_regions.m_nTopRegionHeight, actWidth, actHeight - m_regions.m_nBottomRegionHeight, rgn);
				GUIUtils.copyCombineRgn(m_regions.m_rgnBottomAll, 0, actHeight - m_regions.m_nBottomRegionHeight, rgn);
				break;
			case enumMainVisibilityStates.mvsTabsOnly:
				GUIUtils.copyCombineRgn(m_regions.m_rgnTopTabs, 0, 0, rgn);
				GUIUtils.createCombineRectRgn(0, m_regions.m_nTopRegionHeight, actWidth, actHeight - m_regions.m_nBottomRegionHeight, rgn);
				GUIUtils.copyCombineRgn(m_regions.m_rgnBottomTabs, 0, actHeight - m_regions.m_nBottomRegionHeight, rgn);
				break;
			case enumMainVisibilityStates.mvsMPOnly:
				GUIUtils.copyCombineRgn(m_regions.m_rgnTopMP, 0, 0, rgn);
				GUIUtils.createCombineRectRgn(0, m_regions.m_nTopRegionHeight, actWidth, actHeight - m_regions.m_nBottomRegionHeight, rgn);
				GUIUtils.copyCombineRgn(m_regions.m_rgnBottomMP, 0, actHeight - m_regions.m_nBottomRegionHeight, rgn);
				break;
			// An unknown state applies the empty region.
			default:
				break;

			}


			GUIUtils.setWindowRgn(m_wnd, rgn, 1);
			// The combined region handle is deleted once it has been applied.
			GUIUtils.deleteObject(rgn);

		}

		/// <summary>
		/// Needs InitGridSizes to run first, because the stop-all offset and the shared offset read
		/// the sizes it sets.
		/// </summary>
		internal void SkinControls(CSkin skin)
		{

			skin.MakeSimpleButton(m_wnd.buttonOptions, SDF_NAME_TORMERA_NORMAL, "tormera", "btn_options", null);
			skin.MakeSimpleButton(m_wnd.buttonUpdate, SDF_NAME_TORMERA_NORMAL, "tormera", "btn_update", null);
			skin.MakeSimpleButton(m_wnd.buttonHelp, SDF_NAME_TORMERA_NORMAL, "tormera", "btn_help", null);

			// Moves stop-all down by the desired height minus the heights of the bottom border,
			// bottom buttons, top border and tab buttons.
			skin.MakeSimpleButton(m_wnd.buttonStopAll, SDF_NAME_TORMERA_NORMAL, "tormera", "btn_stop_all", 
					new XYType(0, m_nDesiredHeight - 
					m_wnd.borderBottom.Height - 
					m_wnd.gridBottom.Height - 
					m_wnd.borderTop.Height -
					m_wnd.gridTabButtons.Height));

			skin.MakeSimpleButton(m_wnd.buttonSwitchSkin, SDF_NAME_TORMERA_NORMAL, "tormera", "btn_switch_skin", null);

			skin.MakeSimpleButton(m_wnd.buttonMinimize, SDF_NAME_TORMERA_NORMAL, "tormera", "btn_minimize", null);
			skin.MakeOnOffButton(m_wnd.buttonMaximize, SDF_NAME_TORMERA_NORMAL, "tormera", "btn_full_screen", null);
			skin.MakeSimpleButton(m_wnd.buttonExit, SDF_NAME_TORMERA_NORMAL, "tormera", "btn_exit", null);

			// One offset, the left border width plus the title-left width, is shared by the
			// upgrade button and the four show/hide buttons.
			XYType xy = new XYType(0, 0);
			xy.x += m_wnd.borderLeft.Width;
			xy.x += m_wnd.gridTitleLeft.Width;

			skin.MakeMMSButton(m_wnd.buttonUpgrade, SDF_NAME_TORMERA_NORMAL, "tormera", "btn_buy_now", true, xy); 


			skin.MakeSimpleButton(m_wnd.buttonHideMP, SDF_NAME_TORMERA_NORMAL, "tormera", "btn_hide_miniplay", xy);
			skin.MakeSimpleButton(m_wnd.buttonShowMP, SDF_NAME_TORMERA_NORMAL, "tormera", "btn_show_miniplay", xy);
			skin.MakeSimpleButton(m_wnd.buttonHideTabs, SDF_NAME_TORMERA_NORMAL, "tormera", "btn_hide_tabs", xy);
			skin.MakeSimpleButton(m_wnd.buttonShowTabs, SDF_NAME_TORMERA_NORMAL, "tormera", "btn_show_tabs", xy);
		
		}


		/// <summary>
		/// Reads size_border, and falls back to 3 when the section or the key is missing.
		/// </summary>
		internal int GetResizeMargin(CSkin skin, string section)
		{
			CMeaningBuilder mbi = skin.GetSkinParser().GetMeaningfulSection(SDF_NAME_TORMERA_NORMAL, section);

			if (mbi != null)
			{
				Nullable< int > i = mbi.GetInt("size_border");
				if (i != null)
					return i.Value;
			}

			return 3;

		}
		// now calculate the margin in fullscreen mode
		internal Thickness CalculateFullScreenMargin()
		{

			// Centers the scaled desired width across the screen. For example, a 1920 screen with
			// width 800 at ratio 1.25 gives 1000, which leaves 460 on each side. Top and bottom
			// use the stored margins.
			double left, right;

			left = SystemParameters.PrimaryScreenWidth - Convert.ToInt32(m_nDesiredWidth*m_wnd.dpiXRatioMain);
			left /= 2;
			right = left;


			return new Thickness(left, m_nTopFullScreenMargin, right, m_nBottomFullScreenMargin);
		}

		/// <summary>
		/// These getters return values stored by InitGridSizes, or 0 if it never set them.
		/// </summary>
		public int GetNetbookMinHeight()
		{
			return m_nMinHeight;                  
		}

		public int GetNetbookPPQUnfoldHeight()
		{
			return m_nPPQUnfoldHeight;
		}

		public int GetNetbookEncodingProfilesHeightDiff()
		{
			return m_nEncodingProfilesHeightDiff;
		}

		public int GetMainTabGridMinHeight()
		{
			return m_nMainTabGridMinHeight;
		}


	};

}
