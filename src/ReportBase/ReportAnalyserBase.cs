/*
 * Abstract base for traffic reports. Virtual properties describe a report's category, hierarchy,
 * orientation and which selection lists to show, with defaults that subclasses override. Calculate
 * first runs ExtractParameters to read the selected IDs, then CalculateResults to build the
 * results. After that, GetColumns, GetDataItems and GetReportTitle read those results.
 * GetSelectedNodesNumsForTitle is a shared helper that builds the node part of a title.
 */
using System;
using System.Collections.Generic;
using NetworkModel;

namespace TrafficAnalyser.ReportBase
{
    public abstract class ReportAnalyserBase
    {
        public enum ReportCategories
        {
            Usage,
            Available,
            Performance,
            Unknown
        }

        public enum ReportHierarchies
        {
            STS,
            VT,
            DS0,
            Other
        }

        public enum ReportOrientation
        {
            Traffic,
            Utilization,
            ATR,
            CircuitTrace,
            Port,
            Performance,
            Unknown
        }

        /// <summary>
        /// The ReportType property picks one of these and defaults to Grid.
        /// </summary>
        public enum ReportTypes
        {
            Grid,
            PieChart,
            Unknown
        }

        /// <summary>
        /// The base default applies to any subclass that does not override it; AvailableDs0DropVt
        /// overrides this to true.
        /// </summary>
        public virtual bool AllowMultipleNodes
        {
            get { return false; }
        }

        public virtual bool AllowMultipleRings
        {
            get { return false; }
        }

        public virtual ReportCategories Category
        {
            get { return ReportCategories.Unknown; }
        }

        public virtual string Description
        {
            get { return string.Empty; }
        }

        public virtual string GenericTitle
        {
            get { return "Report"; }
        }

        public virtual bool IsActive
        {
            get { return true; }
        }

        /// <summary>
        /// The full type name with its dots removed, so
        /// TrafficAnalyser.Availability.AvailableDs0DropVt becomes
        /// TrafficAnalyserAvailabilityAvailableDs0DropVt.
        /// </summary>
        public string Name
        {
            get { return GetType().ToString().Replace(".", string.Empty); }
        }

        public virtual ReportOrientation Orientation
        {
            get { return ReportOrientation.Unknown; }
        }

        public virtual ReportHierarchies ReportHierarchy
        {
            get { return ReportHierarchies.Other; }
        }

        public virtual ReportTypes ReportType
        {
            get { return ReportTypes.Grid; }
        }

        public virtual string RingAlias
        {
            get { return string.Empty; }
        }

        public virtual bool ShowExtendedWizard
        {
            get { return false; }
        }

        public virtual bool ShowLineDs0List
        {
            get { return false; }
        }

        public virtual bool ShowLineVtList
        {
            get { return false; }
        }

        public virtual bool ShowNodesList
        {
            get { return false; }
        }
        public virtual bool ShowPortsList
        {
            get { return false; }
        }

        /// <summary>
        /// Unlike the other Show flags, this one defaults to true.
        /// </summary>
        public virtual bool ShowRingsList
        {
            get { return true; }
        }

        public virtual bool ShowSidesList
        {
            get { return false; }
        }

        public virtual bool ShowStsList
        {
            get { return false; }
        }

        public virtual bool ShowTrafficTypesList
        {
            get { return false; }
        }

        public virtual bool ShowUnitsList
        {
            get { return false; }
        }

        public virtual Unit.UnitLevels UnitLevel
        {
            get { return Unit.UnitLevels.Unknown; }
        }

        public abstract List<Helpers.Column> GetColumns();

        /// <summary>
        /// The order matters, because CalculateResults relies on the ID lists that
        /// ExtractParameters has just set.
        /// </summary>
        public void Calculate(Dictionary<ulong, Ring> rings, List<Helpers.Parameter> parameters)
        {
            ExtractParameters(parameters);
            CalculateResults(rings);
        }

        public abstract List<List<object>> GetDataItems();

        public abstract string GetReportTitle();

        /// <summary>
        /// Selected IDs that are not in the ring's Nodes are skipped, and the remaining numbers
        /// keep the selection order. A single number gets the singular prefix, as in 'Node 4'.
        /// Several numbers are comma-joined, so 3 then 7 gives 'Nodes 3, 7'. With no match the
        /// result is an empty string, which GetReportTitle treats as having no node list.
        /// </summary>
        protected static string GetSelectedNodesNumsForTitle(Ring selectedRing, List<ulong> selectedNodes)
        {
            string selectedNodesNumsForTitle = string.Empty;
            var nodeNumbers = new List<UInt32>();

            foreach (ulong selectedNode in selectedNodes)
            {
                Node node;
                if (selectedRing.Nodes.TryGetValue(selectedNode, out node))
                {
                    nodeNumbers.Add(node.NodeNumber);
                }
            }

            if (nodeNumbers.Count > 0)
            {
                selectedNodesNumsForTitle = nodeNumbers.Count == 1 ? "Node " : "Nodes ";

                for (int i = 0; i < nodeNumbers.Count; i++)
                {
                    selectedNodesNumsForTitle = string.Format("{0}{1}", selectedNodesNumsForTitle, nodeNumbers[i]);
                    // The separator goes only between numbers, so there is no trailing comma.
                    if (i + 1 < nodeNumbers.Count)
                    {
                        selectedNodesNumsForTitle = string.Format("{0}, ", selectedNodesNumsForTitle);
                    }
                }
            }

            return selectedNodesNumsForTitle;
        }

        protected abstract void CalculateResults(Dictionary<ulong, Ring> rings);

        protected abstract void ExtractParameters(List<Helpers.Parameter> parameters);
    }
}
