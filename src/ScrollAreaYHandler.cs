/*
 * Lays out a vertical scrolling list of package entries for one package group and sizes the scroll
 * area to fit them. SetData builds the entries from pooled objects on its first call; later calls
 * only re-lay out the entries already built. Both paths stack the entries downward from a fixed
 * start, using gaps that depend on whether each entry's envelop object is active. SetComingsoon
 * then places a coming-soon item after the last entry for the rushhour group and sets the content
 * length. When a lock-icon animation reports true, the whole list is refreshed.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public class ScrollAreaYHandler : BMRecycler {
    public tk2dUIScrollableArea scrollArea;
    public Transform contents;
    public GameObject comingsoon;

    private Package[] packages = null;
    private string groupName;
    private List<PackageHandler> packageList = new List<PackageHandler>();
    private int currentAniIndex = -1;
    /// <summary>
    /// Y of the first entry, and also the start point that CalculateContentsLength measures from.
    /// </summary>
    private float initPosY = 4.87f;

    public bool isSet = false;

    private void Reset() {
        base.Reset();
    }

    public void SetData(Package[] _packages, string packageGroupName) {
        packages = _packages;
        groupName = packageGroupName;

        Vector3 posPackage = new Vector3(0, initPosY, 0);
        PackageHandler prevPackage = null;

        // Entries are created only when none exist yet; afterwards Refresh re-reads each entry's
        // own package rather than the array passed in.
        if (packageList.Count == 0) {
            // The loop runs to the full package table length while indexing _packages, so
            // _packages must hold at least that many elements; entries from other groups are
            // skipped.
            for (int i = 0; i < DataContainer.Data.packageTables.Length; i++) {
                Package package = packages[i];
                if (packageGroupName != package.packageGroupName)
                    continue;

                GameObject packageGO = BMPool.GetItem("Package", contents.transform);
                PackageHandler ph = packageGO.GetComponent<PackageHandler>();
                ph.SetData(package);

                // Offsets accumulate: each entry sits at the previous entry's Y plus the gap that
                // GetPositionY returns.
                posPackage.y += GetPositionY(prevPackage, ph);
                packageGO.transform.localPosition = posPackage;
                packageGO.transform.localScale = Vector3.one;
                packageList.Add(ph);

                prevPackage = ph;
            }

            SetComingsoon();
        }
        else
        {
            Refresh();
        }

        isSet = true;
    }

    void Refresh()
    {
        Vector3 posPackage = new Vector3(0, initPosY, 0);
        for (int i = 0; i < packageList.Count; i++)
        {
            packageList[i].SetData(packageList[i].package);

            if (i == 0)
            {
                posPackage.y += GetPositionY(null, packageList[i]);
            }
            else
            {
                posPackage.y += GetPositionY(packageList[i - 1], packageList[i]);
            }
            
            packageList[i].transform.localPosition = posPackage;
        }
        
        SetComingsoon();
    }

    void SetComingsoon()
    {
        // With no entries, the coming-soon item and the content length are left as they were.
        if (packageList.Count == 0)
            return;

        Vector3 posPackage = packageList[packageList.Count - 1].transform.localPosition;
        if (groupName == "rushhour")
        {
            comingsoon.SetActive(true);
            posPackage.y += GetPositionY(packageList[packageList.Count - 1], null);
            comingsoon.transform.localPosition = posPackage;
        }
        else
        {
            comingsoon.SetActive(false);
        }
        
        CalculateContentsLength(initPosY, posPackage.y, (groupName == "rushhour"));
    }

    /// <summary>
    /// Returns the step down from the previous entry. Example: from 4.87, a first entry without an
    /// envelop adds 0 and stays at 4.87; a next entry with an envelop, after one without, adds -3.2
    /// and lands at 1.67; an entry after an envelop entry adds -3.5 and lands at -1.83.
    /// </summary>
    private float GetPositionY(PackageHandler prevPh, PackageHandler ph) {
        float posY = 0;

        // A null ph asks for the gap after the last entry, which places the coming-soon item; if
        // both arguments are null the result is 0.
        if (ph == null)
        {
            if (prevPh != null)
            {
                if (prevPh.envelop.activeSelf)
                {
                    posY = -3.5f;
                }
                else
                {
                    posY = -3.2f;
                }
            }
        }
        else
        {
            if (prevPh != null)
            {
                if ((prevPh.envelop.activeSelf == false) && (ph.envelop.activeSelf == true))
                {
                    posY = -3.2f;
                }
                else if (prevPh.envelop.activeSelf)
                {
                    posY = -3.5f;
                }
                else
                {
                    posY = -2.9f;
                }
            }
            else
            {
                if (ph.envelop.activeSelf)
                {
                    posY = -0.4f;
                }
                else
                {
                    posY = 0.0f;
                }
            }
        }

        return posY;
    }

    /// <summary>
    /// Example: a start of 4.87 and a last Y of -1.83 give 6.7, plus 5 with coming-soon for 11.7,
    /// or plus 1.8 without it for 8.5.
    /// </summary>
    private void CalculateContentsLength(float startPos, float lastPos, bool isComingsoon) {
        float _length = startPos - lastPos;

        if (isComingsoon)
        {
            _length += 5f;
        }
        else
        {
            _length += 1.8f;
        }

        scrollArea.ContentLength = _length;
    }

    public void AnimateLockIcon()
    {
        for (int i = 0; i < packageList.Count; i++)
        {
            packageList[i].AnimateLockIcon((result) =>
            {
                if (result)
                    Refresh();
            });
        }
    }

    private void OnClickComingSoon (tk2dUIItem button){
		Scene.QueuePopup("RatePopup", RATE_POPUP_TYPE.PACKAGE_RATE, null);
	}
}
