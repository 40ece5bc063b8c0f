namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class MAB : Exception
    {
        private List<LAB> errors = new List<LAB>();

        private MAB(List<LAB> errors) : base(Describe(errors))
        {
            this.errors = errors;
        }

        public MAB() : this(CollectErrors())
        {
        }

        private static List<LAB> CollectErrors()
        {
            List<LAB> list = new List<LAB>();
            while (true)
            {
                uint code = IAB.zj();
                if (code == 0)
                {
                    break;
                }
                list.Add(new LAB(code));
            }
            return list;
        }

        private static string Describe(List<LAB> errors)
        {
            StringBuilder builder = new StringBuilder();
            bool first = true;
            using (List<LAB>.Enumerator enumerator = errors.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    LAB current = enumerator.Current;
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        builder.Append(", ");
                    }
                    builder.Append(current.BB);
                }
            }
            return builder.ToString();
        }

        public List<LAB> Z =>
            this.errors;
    }
}
