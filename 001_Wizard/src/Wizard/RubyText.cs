/*
 * Builds NGUI text geometry (vertices, UVs and colors) for a string with inline markup. Alongside
 * the bold, italic, underline, strike, color, alpha, sub/superscript and url tags, it supports
 * ruby groups written as [rub<reading>]base[/rub]. PrintWithRuby walks the string once, calling
 * the private ParseSymbol at each position to consume tags and update formatting state, and emits
 * one quad per visible glyph or symbol, four when bold. For a ruby group, ParseSymbol also
 * measures the reading and base widths, so the reading can be drawn shrunk above the base text and
 * centered on it.
 */
using System;
using UnityEngine;

namespace Wizard
{
	public static class RubyText
	{
		/// <summary>
		/// Stored in the int sub/subMode passed between ParseSymbol and PrintWithRuby; RUBYSTART
		/// covers the reading after "[rub&lt;" and RUBYEND the base text after "&gt;]", both only
		/// when isRuby is true.
		/// </summary>
		private enum eSubscriptMode
		{
			NORMAL,
			SUBSCRIPT,	//下につく
			SUPERSCRIPT,	//上につく
			RUBYSTART,	//ルビ始まり
			RUBYEND,	//ルビ終わり
		}

		/// <summary>
		/// Ruby markup has the shape [rub&lt;reading&gt;]base[/rub]; rubStartStr is five
		/// characters, so it is matched by the same five-character lookahead as [sub] and [sup].
		/// </summary>
		private const string rubStartStr = "[rub<";
		private const string rubEndStr = ">]";
		private const string rubTagEndStr = "[/rub]";

		/// <summary>
		/// Scratch bottom and top gradient colors, overwritten for each glyph and decoration quad.
		/// </summary>
		private static Color32 s_c0;
		private static Color32 s_c1;

		private static bool IsSpace(int ch) { return (ch == ' ' || ch == '\u2009' || ch == '\u200A' || ch == '\u200B'); }

		/// <summary>
		/// Transparent black; premultiplied colors are lerped from it by their own alpha, scaling
		/// RGB by alpha.
		/// </summary>
		private static Color mInvisible = new Color(0f, 0f, 0f, 0f);
		/// <summary>
		/// Alpha from a two-hex-digit tag; it multiplies every following color until changed, and
		/// PrintWithRuby resets it to 1 on each call.
		/// </summary>
		private static float mAlpha = 1f;
		/// <summary>
		/// Color stack: PrintWithRuby pushes white as the bottom entry, color tags push, [-] pops
		/// but never below one entry, and the stack is cleared when printing finishes.
		/// </summary>
		private static BetterList<Color> mColors = new BetterList<Color>();
		/// <summary>
		/// Four (x, y) pairs offsetting a quarter unit left, right, down and up; bold draws each
		/// glyph quad once per pair.
		/// </summary>
		private static float[] mBoldOffset = new float[] { -0.25f, 0f, 0.25f, 0f, 0f, -0.25f, 0f, 0.25f };


		/// <summary>
		/// Ruby-unaware entry point: it passes throwaway width accumulators and isRuby false, so a
		/// ruby tag skips the reading and only the base text remains.
		/// </summary>
		public static bool ParseSymbol (string text, ref int index, BetterList<Color> colors, bool premultiply, ref int sub,
					    ref bool bold, ref bool italic, ref bool underline, ref bool strike, ref bool ignoreColor)
		{
			float dummy = 0;
			float dummy2 = 0;
			return ParseSymbol (text, ref index, colors, premultiply, ref sub, ref bold, ref italic, ref underline, ref strike, ref ignoreColor, ref dummy, ref dummy2, false);
		}

		/// <summary>
		/// Tries to consume one tag at index; on success it moves index past the tag, updates the
		/// ref state and returns true, otherwise it returns false with index untouched. Tags are
		/// tried by length (3, 4, 5, 6, 8, 10 characters), and each step returns false early if the
		/// string is too short.
		/// </summary>
		private static bool ParseSymbol (string text, ref int index, BetterList<Color> colors, bool premultiply, ref int sub,
						ref bool bold, ref bool italic, ref bool underline, ref bool strike, ref bool ignoreColor, ref float rubyTotalAdvance, ref float textTotalAdvance,
						bool isRuby)
		{
			int max = text.Length;
			// ">]" is consumed wherever it appears, even with no '[' before it; with isRuby true
			// it switches to base-text mode.
			if (index + 1 < max && text.Substring(index, rubEndStr.Length) == rubEndStr)
			{
				if (isRuby)
				{
					sub = (int)eSubscriptMode.RUBYEND;
				}
				index += rubEndStr.Length;
				return true;
			}

			if (index + 3 > max || text[index] != '[') {
				return false;
			}

			// Three-character tags; [-] pops the top color only while more than the base entry
			// remains.
			if (text[index + 2] == ']') {
				if (text[index + 1] == '-') {
					if (colors != null && colors.size > 1) colors.RemoveAt(colors.size - 1);
					index += 3;
					return true;
				}

				var s = text.Substring(index, 3);
				switch (s) {
					case "[b]": {
						bold = true;
						index += 3;
						return true;
					}
					case "[i]": {
						italic = true;
						index += 3;
						return true;
					}
					case "[u]": {
						underline = true;
						index += 3;
						return true;
					}
					case "[s]": {
						strike = true;
						index += 3;
						return true;
					}
					case "[c]": {
						ignoreColor = true;
						index += 3;
						return true;
					}
				}
			}

			if (index + 4 > max) {
				return false;
			}

			if (text[index + 3] == ']') {
				var s = text.Substring(index, 4);
				switch (s) {
					case "[/b]": {
						bold = false;
						index += 4;
						return true;
					}
					case "[/i]": {
						italic = false;
						index += 4;
						return true;
					}
					case "[/u]": {
						underline = false;
						index += 4;
						return true;
					}
					case "[/s]": {
						strike = false;
						index += 4;
						return true;
					}
					case "[/c]": {
						ignoreColor = false;
						index += 4;
						return true;
					}
				}

				// Any other [XY] with two hex digits sets the global alpha: [80] gives (8 << 4 |
				// 0) = 128, so mAlpha is 128/255, about 0.50.
				char c0 = text[index + 1];
				char c1 = text[index + 2];
				if (NGUIText.IsHex(c0) && NGUIText.IsHex(c1))
				{
					var alpha = (NGUIMath.HexToDecimal(c0) << 4 | NGUIMath.HexToDecimal(c1));
					mAlpha = alpha / 255f;
					index += 4;
					return true;
				}
			}

			if (index + 5 > max) {
				return false;
			}

			//下付き、上付き
			if (text[index + 4] == ']') {
				var s = text.Substring(index, 5);
				switch (s) {
					case "[sub]": {
						sub = (int)eSubscriptMode.SUBSCRIPT;
						index += 5;
						return true;
					}
					case "[sup]": {
						sub = (int)eSubscriptMode.SUPERSCRIPT;
						index += 5;
						return true;
					}
				}
			}

			//ルビタグ
			if (text[index + 4] == '<')
			{
				// After skipping "[rub<", two scans sum glyph advance plus spacing, skipping
				// newlines: first over the reading up to ">]", counting its characters, then over
				// the base up to "[/rub]".
				var s = text.Substring(index, 5);
				switch (s)
				{
					case rubStartStr:
						{
							index += rubStartStr.Length;
							rubyTotalAdvance = 0;
							int count = 0;
							for(var i = index; i +rubEndStr.Length < text.Length; i++)
							{
								if(text[i] == '\n')
								{
									continue;
								}
								if (text.Substring(i, rubEndStr.Length) == rubEndStr)
								{
									break;
								}

								int prev = (i > 0) ? text[i - 1] : 0;
								rubyTotalAdvance += NGUIText.finalSpacingX + NGUIText.GetGlyph(text[i], prev).advance;
								count++;
							}

							// The base scan starts just past the reading and its ">]";
							// PrintWithRuby uses both totals to center the reading.
							textTotalAdvance = 0;
							for (int i = index + count + rubEndStr.Length; i + rubStartStr.Length < text.Length; i++)
							{
								if (text[i] == '\n')
								{
									continue;
								}
								if (text.Substring(i, rubTagEndStr.Length) == rubTagEndStr)
								{
									break;
								}
								int prev = (i > 0) ? text[i - 1] : 0;
								textTotalAdvance += NGUIText.finalSpacingX + NGUIText.GetGlyph(text[i], prev).advance;
							}

							// Without ruby display, index jumps over the reading and ">]", so only
							// the base is drawn; otherwise index stays on the reading, which is
							// drawn as RUBYSTART until ">]" switches to RUBYEND.
							if (isRuby == false)
							{
								if(text.Length > index + count + rubEndStr.Length)
								{
									index += count + rubEndStr.Length;
								}
								sub = (int)eSubscriptMode.NORMAL;
							}
							else
							{
								//ルビの親文章
								sub = (int)eSubscriptMode.RUBYSTART;
							}
							return true;
						}
				}
			}

			if (index + 6 > max) {
				return false;
			}
			if (text[index + 5] == ']') {
				var s = text.Substring(index, 6);
				switch (s) {
					case "[/sub]": {
						sub = 0;
						index += 6;
						return true;
					}
					case "[/sup]": {
						sub = 0;
						index += 6;
						return true;
					}
					// [/rub] returns to normal mode like [/sub] and [/sup]; [/url] is simply
					// skipped.
					case rubTagEndStr:
						{
							sub = 0;
							index += 6;
							return true;
						}
					case "[/url]": {
						index += 6;
						return true;
					}
				}
			}
			// [url=...] is dropped up to and including the next ']'; with none, the rest of the
			// string is consumed.
			if (text [index + 1] == 'u' && text [index + 2] == 'r' && text [index + 3] == 'l' && text [index + 4] == '=') {
				int digits = text.IndexOf (']', index + 4);
				if (digits != -1) {
					index = digits + 1;
					return true;
				} else {
					index = text.Length;
					return true;
				}
			}

			if (index + 8 > max) {
				return false;
			}

			// [RRGGBB] is accepted only if re-encoding the parsed color reproduces the six
			// characters uppercased, which rejects non-hex text; it takes the alpha of the current
			// top color before being pushed.
			if (text[index + 7] == ']') {
				Color c = NGUIText.ParseColor24(text, index + 1);
				if (NGUIText.EncodeColor24(c) != text.Substring(index + 1, 6).ToUpper()) return false;

				if (colors != null) {
					c.a = colors[colors.size - 1].a;
					if (premultiply && c.a != 1f) c = Color.Lerp(mInvisible, c, c.a);
					colors.Add(c);
				}
				index += 8;
				return true;
			}

			if (index + 10 > max) return false;

			// [RRGGBBAA] carries its own alpha, so nothing is inherited from the stack.
			if (text[index + 9] == ']') {
				Color c = NGUIText.ParseColor32(text, index + 1);
				if (NGUIText.EncodeColor32(c) != text.Substring(index + 1, 8).ToUpper()) return false;
				
				if (colors != null) {
					if (premultiply && c.a != 1f) c = Color.Lerp(mInvisible, c, c.a);
					colors.Add(c);
				}
				index += 10;
				return true;
			}
			return false;
		}

		/// <summary>
		/// ルビ対応PrintApproximateCharacterPositions
		/// </summary>
		/// <param name="text"></param>
		/// <param name="verts"></param>
		/// <param name="uvs"></param>
		/// <param name="cols"></param>
		/// <param name="isRuby"></param>
		/// <param name="sizeRuby"></param>
		/// <param name="marginRuby"></param>
		/// <param name="uiLabel">存在する場合、ルビ付き曲文を表示</param>
		public static void PrintWithRuby(string text, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols,
						 bool isRuby,
						 float sizeRuby = 0.6f, float marginRuby = 0.6f, UILabel uiLabel = null)
		{
			// Appends quads for text to verts, uvs and cols (uvs and cols may be null), laying
			// glyphs left to right from NGUIText's prepared settings and wrapping at regionWidth.
			// With isRuby true, readings are drawn at sizeRuby scale raised by marginRuby font
			// heights; otherwise they are dropped.
			if (string.IsNullOrEmpty(text)) return;

			// A UICurveLabel on the label supplies per-character height and rotation in place of a
			// straight baseline.
			UICurveLabel curveLabel = uiLabel != null ? uiLabel.GetComponent<UICurveLabel>() : null;
			if (curveLabel != null)
			{
				curveLabel.Init(text);
			}

			// Vertices already in verts are left alone; alignment only moves those added from
			// indexOffset on, one line at a time.
			int indexOffset = verts.size;

			NGUIText.Prepare(text);
			
			// Base color entry; tags push above it, and the Clear at the end removes it.
			mColors.Add(Color.white);

			mAlpha = 1f;
			int ch = 0;
			int prev = 0;
			float x = 0f;
			float y = 0f;
			float maxX = 0f;
			float fontSize = NGUIText.finalSize;
			Color gb = NGUIText.tint * NGUIText.gradientBottom;
			Color gt = NGUIText.tint * NGUIText.gradientTop;
			Color32 uc = NGUIText.tint;
			int textLength = text.Length;
			Rect uvRect = new Rect();
			float invX = 0f;
			float invY = 0f;
			float pixelSize = fontSize * NGUIText.pixelDensity;

			bool isVert = false;
			int subMode = (int)eSubscriptMode.NORMAL;
			bool bold = false;
			bool italic = false;
			bool underline = false;
			bool strike = false;
			bool ignoreColor = false;

			float x0 = 0;
			float x1 = 0;
			float y0 = 0;
			float y1 = 0;

			float advance = 0;
			float topPosi = 0f; // 縦軸制御用
			float prevX = 0f;

			// Bitmap glyph UVs are in texture pixels; these factors map them into the font's
			// uvRect in the atlas.
			if (NGUIText.bitmapFont != null)
			{
				uvRect = NGUIText.bitmapFont.uvRect;
				invX = uvRect.width / NGUIText.bitmapFont.texWidth;
				invY = uvRect.height / NGUIText.bitmapFont.texHeight;
			}

			// rubAdvanceSum and rubAdvanceSum2 hold the scaled reading widths drawn so far on this
			// line and are subtracted from later glyphs so base text sits under its reading;
			// advanceBoldSum is the current reading's centering shift.
			float rubAdvanceSum = 0;
			float rubAdvanceSum2 = 0;
			float currentRubyTotalAdvance = 0;
			float textTotalAdvance = 0;
			float advanceBoldSum = 0;

			bool isBaseText = false;

			for (int i = 0; i < textLength; ++i)
			{
				ch = text[i];
				// x before this character advances, used as the left end of its underline or
				// strikethrough.
				topPosi = x;

				// Newline: align the finished line, then start the next one and clear the ruby
				// shifts, which apply only within a line.
				if (ch == 10)
				{
					if (x > maxX) maxX = x;

					if (NGUIText.alignment != NGUIText.Alignment.Left)
					{
						NGUIText.Align (verts, indexOffset, x - NGUIText.finalSpacingX, 4);
						indexOffset = verts.size;
					}

					x = 0f;
					y += NGUIText.finalLineHeight;
					prev = 0;
					rubAdvanceSum = 0;
					rubAdvanceSum2 = 0;
					prevX = 0f;
					continue;
				}
				else if (ch < 32) 
				{
					// For symbols, we want the last character as reference, not the newline or other invalid character
					prev = ch;
					continue;
				}

				// On a consumed tag, i is already past it; the current color is rebuilt from the
				// stack top, tint and mAlpha, then i steps back so the loop's ++i lands on the
				// next character.
				if (NGUIText.encoding && ParseSymbol (text, ref i, mColors, NGUIText.premultiply,
													  ref subMode, 
													  ref bold, ref italic, ref underline, ref strike, ref ignoreColor,
													  ref currentRubyTotalAdvance, ref textTotalAdvance, 
													  isRuby))
				{
					Color col;
					if (ignoreColor)
					{
						col = mColors [mColors.size - 1];
						col.a = col.a * (mAlpha * NGUIText.tint.a);
					}
					else
					{
						col = NGUIText.tint * mColors [mColors.size - 1];
						col.a = col.a * mAlpha;
					}

					uc = col;

					// Only the gradient colors take this extra alpha from the lower stack entries
					// (all but the top two); uc was set before it.
					for (int l = 0, imax = mColors.size - 2; l < imax; ++l)
						col.a = col.a * mColors [l].a;
					if (NGUIText.gradient) {
						gb = NGUIText.gradientBottom * col;
						gt = NGUIText.gradientTop * col;
					}
					--i;
					continue;
				}

				// A matching NGUI symbol replaces one or more characters with a single quad using
				// its own UV rect.
				var symbol = NGUIText.useSymbols ? NGUIText.GetSymbol (text, i, textLength) : null;

				if (symbol != null) {
					x0 = x + symbol.offsetX * NGUIText.fontScale;
					x1 = x0 + symbol.width * NGUIText.fontScale;
					y0 = -(y + symbol.offsetY * NGUIText.fontScale);
					y1 = y0 - symbol.height * NGUIText.fontScale;

					// Wrap when the symbol passes the region width; one that does not fit even at
					// the start of a line stops printing.
					if (Mathf.RoundToInt (x + symbol.advance * NGUIText.fontScale) > NGUIText.regionWidth) {
						if (x == 0f) return;

						if (NGUIText.alignment != NGUIText.Alignment.Left && indexOffset < verts.size) {
							NGUIText.Align (verts, indexOffset, x - NGUIText.finalSpacingX, 4);
							indexOffset = verts.size;
						}

						x0 -= x;
						x1 -= x;
						y1 -= NGUIText.finalLineHeight;
						y0 -= NGUIText.finalLineHeight;
						x = 0f;
						y += NGUIText.finalLineHeight;
						topPosi = 0f;
						rubAdvanceSum = 0;
						rubAdvanceSum2 = 0;
						prevX = 0f;
					}

					verts.Add (new Vector3 (x0, y1));
					verts.Add (new Vector3 (x0, y0));
					verts.Add (new Vector3 (x1, y0));
					verts.Add (new Vector3 (x1, y1));

					x += NGUIText.finalSpacingX + symbol.advance * NGUIText.fontScale;

					// Skip the other characters the symbol covers; clearing prev keeps the next
					// glyph from kerning against it.
					i += symbol.length - 1;
					prev = 0;

					if (uvs != null) {
						Rect uv = symbol.uvRect;
						float u0x = uv.xMin;
						float u0y = uv.yMin;
						float u2x = uv.xMax;
						float u2y = uv.yMax;
						uvs.Add (new Vector2 (u0x, u0y));
						uvs.Add (new Vector2 (u0x, u2y));
						uvs.Add (new Vector2 (u2x, u2y));
						uvs.Add (new Vector2 (u2x, u0y));
					}

					if (cols != null) {
						// Colored symbols take the current tint; otherwise they stay white and
						// take only its alpha.
						if (NGUIText.symbolStyle == NGUIText.SymbolStyle.Colored) {
							for (int j = 0; j < 4; ++j)
								cols.Add (uc);
						} else {
							Color32 c = Color.white;
							c.a = uc.a;
							for (int j = 0; j < 4; ++j)
								cols.Add (c);
						}
					}
				} 
				else {
					// Characters with no glyph are skipped without advancing x.
					NGUIText.GlyphInfo glyph = NGUIText.GetGlyph (ch, prev);
					if (glyph == null) continue;
					prev = ch;

					// Sub- and superscript shrink the quad to 75% and shift it down by 40% or up
					// by 5% of the font size; x also advances by 75%.
					if (subMode == (int)eSubscriptMode.SUBSCRIPT) {
						// 小さく
						glyph.v0 *= 0.75f;
						glyph.v1 *= 0.75f;
						// 下げる
						glyph.v0.y -= NGUIText.fontScale * NGUIText.fontSize * 0.4f;
						glyph.v1.y -= NGUIText.fontScale * NGUIText.fontSize * 0.4f;
					}
					else if (subMode == (int)eSubscriptMode.SUPERSCRIPT) {
						// 小さく
						glyph.v0 *= 0.75f;
						glyph.v1 *= 0.75f;
						// 上げる
						glyph.v0.y += NGUIText.fontScale * NGUIText.fontSize * 0.05f;
						glyph.v1.y += NGUIText.fontScale * NGUIText.fontSize * 0.05f;
					}
					else if(subMode == (int)eSubscriptMode.RUBYSTART) {

							// ルビの親文字を上に持ってくる
							glyph.v0.x *= sizeRuby;
							glyph.v0.y *= sizeRuby;
							glyph.v1.x *= sizeRuby;
							glyph.v1.y *= sizeRuby;

							// Reading glyphs, already scaled by sizeRuby, are raised by marginRuby
							// font heights and pulled back by the readings already drawn on this
							// line.
							glyph.v0.y += NGUIText.fontScale * NGUIText.fontSize * marginRuby;
							glyph.v1.y += NGUIText.fontScale * NGUIText.fontSize * marginRuby;
							glyph.v0.x -= rubAdvanceSum;
							glyph.v1.x -= rubAdvanceSum2;

							// 幅が小さくなった差分。ルビの親文章で使用
							if (advanceBoldSum == 0)
							{
								// Centering shift, set once per reading: with sizeRuby 0.6, a
								// reading 50 wide becomes 30; over a base 40 wide, (30 - 40) / 2 =
								// -5, moving the reading 5 right.
								float plusRubAdvance = sizeRuby * currentRubyTotalAdvance;
								advanceBoldSum = (plusRubAdvance - textTotalAdvance) / 2f;
							}

							glyph.v0.x -= advanceBoldSum;
							glyph.v1.x -= advanceBoldSum;

							// Lets the next RUBYEND glyph know a new base text begins, so the
							// reading width is added once.
							isBaseText = false;
					}
					else if (subMode == (int)eSubscriptMode.RUBYEND)
					{
						// On the first base glyph, add the reading's scaled width, matching how
						// far x advanced while drawing it, so the base starts where the reading
						// started.
						if (!isBaseText)
						{
							isBaseText = true;
							// 親文章分だけ加算させる
							rubAdvanceSum += currentRubyTotalAdvance * sizeRuby;
							rubAdvanceSum2 += currentRubyTotalAdvance * sizeRuby;
						}
							// ルビ終わりに移す
							glyph.v0.x -= rubAdvanceSum;
							glyph.v1.x -= rubAdvanceSum2;
					}
					else
					{
						// Plain text clears the centering shift for the next reading but keeps the
						// accumulated ruby shift for the rest of the line.
						advanceBoldSum = 0;

						// ルビ終わりに移す
						glyph.v0.x -= rubAdvanceSum;
						glyph.v1.x -= rubAdvanceSum2;
					}

					// With a curve label, y comes from the curve for this character index.
					if (curveLabel != null) {
						y = curveLabel.GetTargetCharacterHeight (i);

						x0 = glyph.v0.x + x;
						y1 = glyph.v0.y - y;
						x1 = glyph.v1.x + x;
						y0 = glyph.v1.y - y;
					} else {
						x0 = glyph.v0.x + x;
						y1 = glyph.v0.y - y;
						x1 = glyph.v1.x + x;
						y0 = glyph.v1.y - y;
					}

					advance = glyph.advance;

					// Negative spacing counts in the fit test; subtracting prevX leaves out
					// reading widths, since readings overlap their base.
					if (NGUIText.finalSpacingX < 0f) advance += NGUIText.finalSpacingX;
					if (Mathf.RoundToInt (x - prevX + advance) > NGUIText.regionWidth) {
						// A glyph too wide for an empty line stops printing.
						if (x == 0f) return;

						if (NGUIText.alignment != NGUIText.Alignment.Left && indexOffset < verts.size) {
							NGUIText.Align (verts, indexOffset, x - NGUIText.finalSpacingX, 4);
							indexOffset = verts.size;
						}

						// Move the glyph to the start of the next line, undoing the ruby shift,
						// which resets there.
						x0 -= x;
						x1 -= x;
						x0 += rubAdvanceSum;
						x1 += rubAdvanceSum2;
						y1 -= NGUIText.finalLineHeight;
						y0 -= NGUIText.finalLineHeight;
						x = 0f;
						y += NGUIText.finalLineHeight;
						topPosi = 0f;
						rubAdvanceSum = 0;
						rubAdvanceSum2 = 0;
						prevX = 0f;
					}

					// Under underline or strike, a space is renamed so the later space check keeps
					// it, and the decoration continues across the gap.
					if (IsSpace (ch))
					{
						if (underline) ch = '_';
						else if (strike) ch = '-';
					}

					// Advance the position
					if(subMode == (int)eSubscriptMode.RUBYSTART)
					{
						// Reading glyphs advance at sizeRuby scale, also tracked in prevX so
						// wrapping ignores them.
						float spacingX = (NGUIText.finalSpacingX + glyph.advance) * sizeRuby;
						prevX += spacingX;
						x += spacingX;
					}
					else if (subMode == (int)eSubscriptMode.NORMAL || subMode == (int)eSubscriptMode.RUBYEND)
					{
						x += NGUIText.finalSpacingX + glyph.advance;
					}
					else if (subMode == (int)eSubscriptMode.SUBSCRIPT || subMode == (int)eSubscriptMode.SUPERSCRIPT)
					{
						x += (NGUIText.finalSpacingX + glyph.advance) * 0.75f;
					}

					// Undecorated spaces advance x but emit no quad, UVs or colors.
					if (IsSpace (ch)) continue;

					if (uvs != null) {
						// Map pixel UVs into the atlas uvRect with v flipped from the top; u1 and
						// u3 are the remaining corners.
						if (NGUIText.bitmapFont != null) {
							glyph.u0.x = uvRect.xMin + invX * glyph.u0.x;
							glyph.u2.x = uvRect.xMin + invX * glyph.u2.x;

							glyph.u0.y = uvRect.yMax - invY * glyph.u0.y;
							glyph.u2.y = uvRect.yMax - invY * glyph.u2.y;

							glyph.u1.x = glyph.u0.x;
							glyph.u1.y = glyph.u2.y;
							glyph.u3.x = glyph.u2.x;
							glyph.u3.y = glyph.u0.y;
						}

						// Bold repeats each set of four UVs, and likewise colors, for its four
						// offset copies.
						for (int j = 0, jmax = (!bold ? 1 : 4); j < jmax; ++j) {
							uvs.Add (glyph.u0);
							uvs.Add (glyph.u1);
							uvs.Add (glyph.u2);
							uvs.Add (glyph.u3);
						}
					}

					if (cols != null) {
						// Channels 0 and 15 are ordinary glyphs; other values select one texture
						// channel.
						if (glyph.channel == 0 || glyph.channel == 15) {
							if (NGUIText.gradient) {
								// Maps vertex height onto 0..1: with pixelSize 20, a bottom at -20
								// gives (20 - 20) / 20 = 0, the bottom color, and a top at 0 gives
								// 1, the top color.
								float min = pixelSize + glyph.v0.y / NGUIText.fontScale;
								float max = pixelSize + glyph.v1.y / NGUIText.fontScale;

								min /= pixelSize;
								max /= pixelSize;

								s_c0 = Color.Lerp (gb, gt, min);
								s_c1 = Color.Lerp (gb, gt, max);

								for (int j = 0, jmax = (!bold ? 1 : 4); j < jmax; ++j) {
									cols.Add (s_c0);
									cols.Add (s_c1);
									cols.Add (s_c1);
									cols.Add (s_c0);
								}
							} else {
								for (int j = 0, jmax = (!bold ? 4 : 16); j < jmax; ++j)
									cols.Add (uc);
							}
						} else {
							// Single-channel glyphs scale the color to 0.49 and add 0.51 to the
							// component picked by the channel bit: 1 blue, 2 green, 4 red, 8
							// alpha.
							Color c = uc;
							c *= 0.49f;

							switch (glyph.channel) {
								case 1:
									c.b += 0.51f;
									break;
								case 2:
									c.g += 0.51f;
									break;
								case 4:
									c.r += 0.51f;
									break;
								case 8:
									c.a += 0.51f;
									break;
							}

							Color32 col32 = c;
							for (int j = 0, jmax = (!bold ? 4 : 16); j < jmax; ++j)
								cols.Add (col32);
						}
					}

					if (!bold)
					{
						if (!italic)
						{
							if (curveLabel != null)
							{
								// The curve label rotates this character's quad and returns its
								// four corners.
								var res = curveLabel.SetTargetCharacterRotation(i, ref x0, ref y1, ref x1, ref y0);
								verts.Add(new Vector3(res[0].x, res[0].y));
								verts.Add(new Vector3(res[1].x, res[1].y));
								verts.Add(new Vector3(res[2].x, res[2].y));
								verts.Add(new Vector3(res[3].x, res[3].y));
							}
							else
							{
								verts.Add(new Vector3(x0, y1));
								verts.Add(new Vector3(x0, y0));
								verts.Add(new Vector3(x1, y0));
								verts.Add(new Vector3(x1, y1));
							}
						}
						else
						{
							// Italic shears by a tenth of the quad height: a glyph 20 high moves
							// its top 2 right and its bottom 2 left.
							var offset = NGUIText.fontSize * 0.1f * ((y0 - y1) / NGUIText.fontSize);

							verts.Add(new Vector3(x0 - offset, y1));
							verts.Add(new Vector3(x0 + offset, y0));
							verts.Add(new Vector3(x1 + offset, y0));
							verts.Add(new Vector3(x1 - offset, y1));
						}
					} 
					else
					{
						// Bold draws the quad four times, nudged by each mBoldOffset pair, keeping
						// the italic shear.
						for (int j = 0; j < 4; ++j)
						{
							float ox = mBoldOffset[j * 2];
							float oy = mBoldOffset[j * 2 + 1];
							var offset = !italic ? 0 : NGUIText.fontSize * 0.1f * ((y0 - y1) / NGUIText.fontSize);

							verts.Add(new Vector3(x0 + ox - offset, y1 + oy));
							verts.Add(new Vector3(x0 + ox + offset, y0 + oy));
							verts.Add(new Vector3(x1 + ox + offset, y0 + oy));
							verts.Add(new Vector3(x1 + ox - offset, y1 + oy));
						}
					}

					if (underline || strike)
					{
						// The decoration reuses the '_' or '-' glyph; if it is missing, only the
						// decoration is skipped.
						NGUIText.GlyphInfo us = NGUIText.GetGlyph(!strike ? '_' : '-', prev);
						if (us == null) continue;

						if (uvs != null)
						{
							if (NGUIText.bitmapFont != null)
							{
								us.u0.x = uvRect.xMin + invX * us.u0.x;
								us.u2.x = uvRect.xMin + invX * us.u2.x;
								us.u0.y = uvRect.yMax - invY * us.u0.y;
								us.u2.y = uvRect.yMax - invY * us.u2.y;
							}

							// Sampling only the middle column lets the quad stretch over the whole
							// character without the glyph's ends showing.
							float cx = (us.u0.x + us.u2.x) * 0.5f;

							for (int j = 0, jmax = (!bold ? 1 : 4); j < jmax; ++j)
							{
								uvs.Add(new Vector2(cx, us.u0.y));
								uvs.Add(new Vector2(cx, us.u2.y));
								uvs.Add(new Vector2(cx, us.u2.y));
								uvs.Add(new Vector2(cx, us.u0.y));
							}
						}

						if (isVert && strike)
						{
							y0 = (-y + us.v0.y) * 0.75f;
							y1 = (-y + us.v1.y) * 0.75f;
						}
						else
						{
							y0 = -y + us.v0.y;
							y1 = -y + us.v1.y;
						}

						// The decoration spans from topPosi to the advanced x, covering the
						// character's full advance including spacing.
						if (bold)
						{
							for (int j = 0; j < 4; ++j)
							{
								float ox = mBoldOffset[j * 2];
								float oy = mBoldOffset[j * 2 + 1];

								verts.Add(new Vector3(topPosi + ox, y0 + oy));
								verts.Add(new Vector3(topPosi + ox, y1 + oy));
								verts.Add(new Vector3(x + ox, y1 + oy));
								verts.Add(new Vector3(x + ox, y0 + oy));
							}
						}
						else
						{
							verts.Add(new Vector3(topPosi, y0));
							verts.Add(new Vector3(topPosi, y1));
							verts.Add(new Vector3(x, y1));
							verts.Add(new Vector3(x, y0));
						}

						if (cols != null && NGUIText.gradient) {
							float min = pixelSize + us.v0.y / NGUIText.fontScale;
							float max = pixelSize + us.v1.y / NGUIText.fontScale;

							min /= pixelSize;
							max /= pixelSize;

							s_c0 = Color.Lerp (gb, gt, min);
							s_c1 = Color.Lerp (gb, gt, max);
							
							for (int j = 0, jmax = (!bold ? 1 : 4); j < jmax; ++j) {
								cols.Add (s_c0);
								cols.Add (s_c1);
								cols.Add (s_c1);
								cols.Add (s_c0);
							}
						}
						else if (cols != null)
						{
							for (int j = 0, jmax = (!bold ? 4 : 16); j < jmax; ++j)
								cols.Add(uc);
						}
					}
				}
			}

			// Align the last line, which no newline or wrap has handled.
			if (NGUIText.alignment != NGUIText.Alignment.Left && indexOffset < verts.size) {
				NGUIText.Align (verts, indexOffset, x - NGUIText.finalSpacingX, 4);
				indexOffset = verts.size;
			}
			
			// Empties the shared color stack before the next call.
			mColors.Clear();
		}
	}
}
