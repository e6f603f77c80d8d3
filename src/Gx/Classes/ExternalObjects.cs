using System;

public class gxpl_MathFunctions
{
    public decimal MaxFloat()
    {
        return decimal.MaxValue;
    }

    public decimal MinFloat()
    {
        return decimal.MinValue;
    }

    public decimal Floor(decimal Num)
    {
        return Math.Floor(Num);
    }

    public decimal Ceiling(decimal Num)
    {
        return Math.Ceiling(Num);
    }

    public decimal Pow(decimal Base, long Exp)
    {
        // Computed in double, so precision is lost; a result outside the decimal range, or NaN,
        // throws OverflowException on the cast back.
        return (decimal)Math.Pow((double)Base, Exp);
    }

    public decimal Abs(decimal Num)
    {
        return Math.Abs(Num);
    }

    public decimal Log(decimal Num)
    {
        // Natural logarithm via double. Zero gives negative infinity and negative input gives NaN,
        // so both make the decimal cast throw OverflowException.
        return (decimal)Math.Log((double)Num);
    }
}

public class gxpl_URI
{
    public String Decode(String uri)
    {
        return GeneXus.Utils.GXUtil.UrlDecode(uri);
    }
}
