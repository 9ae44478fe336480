/*
 * Holds footer bar texts parsed from response strings and picks one line to show. UpdateResponses
 * merges by TextId, replacing matches or appending new ones. GetFooterBarTextString keeps only
 * entries that are open now and have a positive Rate. Among those it takes the group with the
 * lowest Priority number and picks one by weighted random on Rate.
 */
using System;
using System.Collections.Generic;

using Amazing;
using UnityEngine;
using Allavo.Infrastructure.WebAPI.Core;

namespace Allavo.Domain.Core {
public class FooterBarTextList {
    private List<FooterBarText> _footerBarTexts;

    public FooterBarTextList(string[] responses) {
        _footerBarTexts = new List<FooterBarText>();

        // A null array leaves the list empty.
        if (responses == null)
            return;

        for (int i = 0; i < responses.Length; ++i) {
            FooterBarText footerBarText = new FooterBarText(responses[i]);
            _footerBarTexts.Add(footerBarText);
        }
    }

    public void UpdateResponses(string[] responses) {
        int len = responses.Length;
        for (int i = 0; i < len; ++i) {
            FooterBarText footerBarText = new FooterBarText(responses[i]);

            bool updated = false;
            for (int j = 0; j < _footerBarTexts.Count; ++j) {
                if (_footerBarTexts[j].TextId == footerBarText.TextId) {
                    // Every entry with the same TextId is replaced, not only the first.
                    _footerBarTexts[j] = footerBarText;
                    updated = true;
                }
            }

            if (!updated) {
                _footerBarTexts.Add(footerBarText);
            }
        }
    }

    private List<FooterBarText> GetFooterBarTextList() {
        List<FooterBarText> footerBarTexts = new List<FooterBarText>();

        int currentPr = -1;
        for (int i = 0, count = _footerBarTexts.Count; i < count; ++i) {
            FooterBarText footerBarText = _footerBarTexts[i];
            if (footerBarText.IsOpen() && footerBarText.Rate > 0) {
                // 最高優先度の取得
                if (currentPr == -1 || footerBarText.Priority <= currentPr) {
                    if (footerBarText.Priority != currentPr) {
                        footerBarTexts.Clear();
                        currentPr = footerBarText.Priority;
                    }
                    footerBarTexts.Add(footerBarText);
                }
            }
        }

        return footerBarTexts;
    }

    public string GetFooterBarTextString() {
        string result = string.Empty;

        // フッターバーに出す対応テキストの配列を取得
        List<FooterBarText> footerBarTexts = GetFooterBarTextList();

        // Rates are all positive after filtering, so with two or more entries the sum is positive
        // and a draw always lands on an entry.
        if (footerBarTexts.Count > 1) {

            int rate = 0;
            for (int i = 0, count = footerBarTexts.Count; i < count; ++i) {
                rate += footerBarTexts[i].Rate;
            }

            // The integer Random.Range excludes the max, so rates 1 and 3 give draws 0 to 3. A
            // draw of 0 picks the first entry and draws 1 to 3 pick the second.
            int num = UnityEngine.Random.Range(0, rate);

            int cycle = 0;
            for (int j = 0; j < footerBarTexts.Count; j++) {
                cycle += footerBarTexts[j].Rate;

                if (cycle > num) {
                    result = footerBarTexts[j].Content;
                    break;
                }

            }
        } else if (footerBarTexts.Count == 1) {
            result = footerBarTexts[0].Content;
        }

        // Returns an empty string when no entry is open with a positive rate.
        return result;
    }
}
}
