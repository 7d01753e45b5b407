/*
 * Contract for deciding whether a given item passes a filter.
 */
namespace CytaRo
{
  public interface Filterable
  {
    bool FilterItem(object item);
  }
}
