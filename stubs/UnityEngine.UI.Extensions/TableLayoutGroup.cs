// Stand-in for UnityEngine.UI.Extensions.TableLayoutGroup: the table's column widths, row height and
// spacing settings (padding comes from LayoutGroup). No layout pass runs.
namespace UnityEngine.UI.Extensions
{
    public class TableLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float[] columnWidths = new float[0];
        [SerializeField] protected float minimumRowHeight = 32f;
        [SerializeField] protected float columnSpacing;
        [SerializeField] protected float rowSpacing;

        public float[] ColumnWidths
        {
            get { return columnWidths; }
            set { columnWidths = value; }
        }

        public float MinimumRowHeight
        {
            get { return minimumRowHeight; }
            set { minimumRowHeight = value; }
        }

        public float ColumnSpacing
        {
            get { return columnSpacing; }
        }

        public float RowSpacing
        {
            get { return rowSpacing; }
        }
    }
}
