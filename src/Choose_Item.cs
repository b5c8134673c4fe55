/*
 * Holds a single integer value, exposed through the M_value property for reading and writing.
 */
namespace SuDoku_Project
{
    public class Choose_Item
    {
      
        int m_value;
        public Choose_Item()
        {

        }
        public int M_value
        {
            get { return m_value; }
            set { this.m_value = value; }
        }
       
    }
}
