/*
 * Builds a grid of mission cells under the scroll rect's content and forwards their clicks through
 * one view-level event. LoadMissions creates a cell for each mission from the prefab, subscribes
 * to its click event and keeps it in a list. Refresh and Clear walk that same list. The scroll
 * rect is fetched in Awake, so LoadMissions must not run before it.
 */
using System.Collections.Generic;
using App.Models;
using TeltaVio.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace App.Components.UI
{
    [RequireComponent(typeof(ScrollRect))]
    public class MissionCollectionView : MonoBehaviour
    {
        public delegate void CellEvent(Mission mission, MissionCell cell);

        public event CellEvent OnCellDidClick;
        public MissionCell cellPrefab;

        public GridLayoutGroup gridLayout;
        private readonly List<MissionCell> mCells = new List<MissionCell>();
        private ScrollRect mScrollRect;

        private void Awake()
        {
            mScrollRect = GetComponent<ScrollRect>();
        }

        public void LoadMissions(Mission[] missions)
        {
            for (var i = 0; i < missions.Length; i++)
            {
                var cell = CreateCell(missions[i]);
                mCells.Add(cell);
            }

            // The constraint count is set to 3 on every load, overriding whatever the inspector
            // holds.
            gridLayout.constraintCount = 3;
            mScrollRect.ScrollToLeft();
        }

        public void Refresh()
        {
            for (var i = 0; i < mCells.Count; i += 1) mCells[i].Refresh();
        }

        public void Clear()
        {
            for (var i = 0; i < mCells.Count; i += 1)
            {
                var cell = mCells[i];
                // The handler is removed before Destroy, which Unity defers to the end of the
                // frame, so a dying cell can no longer call into this view.
                cell.OnCellDidClick -= OnCellHasBeenClicked;
                Destroy(cell.gameObject);
            }

            mCells.Clear();
        }

        /// <summary>
        /// GridLayoutGroup padding is an int, so the cast truncates, for example 12.7 becomes 12 on
        /// both sides.
        /// </summary>
        public void SetSidePadding(float padding)
        {
            gridLayout.padding.left = (int) padding;
            gridLayout.padding.right = (int) padding;
        }

        private void OnCellHasBeenClicked(Mission mission, MissionCell cell)
        {
            OnCellDidClick?.Invoke(mission, cell);
        }

        private MissionCell CreateCell(Mission mission)
        {
            // Parenting to the scroll rect's content puts the new cell inside the scrolled area.
            var cell = Instantiate(cellPrefab, mScrollRect.content);
            cell.OnCellDidClick += OnCellHasBeenClicked;
            cell.Setup(mission);
            return cell;
        }
    }
}
