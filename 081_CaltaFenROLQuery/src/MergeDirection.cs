/*
 * Names the two directions, horizontal or vertical, in which blocks merge.
 */
namespace CaltaFen.ROL.Query {
    public enum MergeDirection {
        Horizontal,

        Vertical
      }
}
