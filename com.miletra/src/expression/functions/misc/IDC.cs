namespace com.miletra.expression.functions.misc
{
    /// <summary>
    /// IDC: the check digit of an organization code (GB 11714). The body is 8 characters, digits
    /// or capital letters (A=10 ... Z=35), weighted 3,7,9,10,5,8,4,2; the digit is
    /// 11 - (sum mod 11), written "X" for 10 and "0" for 11.
    /// </summary>
    public static class IDC
    {
        private static readonly int[] Weights = { 3, 7, 9, 10, 5, 8, 4, 2 };

        /// <summary>
        /// The check digit of the 8-character body; "" when the body is not 8 digits/capitals.
        /// </summary>
        public static string callFunction(string body)
        {
            if (body == null || body.Length != Weights.Length) return string.Empty;
            int sum = 0;
            for (int i = 0; i < Weights.Length; i++)
            {
                char c = body[i];
                int v;
                if (c >= '0' && c <= '9') v = c - '0';
                else if (c >= 'A' && c <= 'Z') v = c - 'A' + 10;
                else return string.Empty;
                sum += v * Weights[i];
            }
            int check = 11 - sum % 11;
            return check == 10 ? "X" : check == 11 ? "0" : check.ToString();
        }
    }
}
