using System;


/// <summary>
/// SDT double类型。
/// </summary>
public class TssSdtDouble{

    /// <summary>
    /// 数据槽
    /// </summary>
	private TssSdtDoubleSlot m_slot = null;

    /// <summary>
    /// 构造方法
    /// </summary>
	public TssSdtDouble(){
		
	}

    /// <summary>
    /// 新建一个double类型对象
    /// </summary>
    /// <returns>SDT数据类型对象</returns>
	public static TssSdtDouble NewTssSdtDouble(){
		// Factory path creates the slot eagerly; the public constructor leaves it null and the
		// slot is created lazily on first get or set.
		TssSdtDouble o = new TssSdtDouble();
		o.m_slot = TssSdtDoubleSlot.NewSlot(null);
		return o;
	}

	
	/// <summary>
	/// 获取数据
	/// </summary>
	/// <returns>数据</returns>
	private double GetValue(){
		// Lazy creation lets an object built by the plain constructor still read a value instead
		// of throwing.
		if(null == this.m_slot){
			this.m_slot = TssSdtDoubleSlot.NewSlot(null);
		}
		return this.m_slot.GetValue();
	}

	/// <summary>
	/// 设置数据
	/// </summary>
	/// <param name="v">新数据</param>
	private void SetValue(double v){
		if(null == this.m_slot){
			this.m_slot = TssSdtDoubleSlot.NewSlot(null);
		}
		this.m_slot.SetValue(v);
	}


	/// <summary>
	/// 重写 Equals
	/// </summary>
	/// <param name="obj">参数对象</param>
	/// <returns></returns>
	public override bool Equals(Object obj)
	{
		// Equality for Equals stays reference-based, while == compares stored values, so two
		// objects holding 1.5 are == but not Equals.
		return base.Equals(obj);
	}
	

	/// <summary>
	/// 重写 hash
	/// </summary>
	/// <returns></returns>
	public override int GetHashCode()
	{
		// Hash follows the value although Equals is by reference; equal references always give
		// equal hashes, so the contract still holds.
		return GetValue().GetHashCode();
	}


	/// <summary>
	/// 重写 ToString
	/// </summary>
	/// <returns></returns>
	public override string ToString()
	{
		return string.Format("{0}", GetValue());
	}

	#region 操作符重载


	/// <summary>
	/// 取得double值
	/// </summary>
	/// <param name="v">自身对象</param>
	public static implicit operator double(TssSdtDouble v)
	{
		// A null object converts to 0 rather than throwing.
		if (v == (TssSdtDouble)(null))
		{
			return 0;
		}
		return v.GetValue();
	}

	/// <summary>
	/// 新建对象
	/// </summary>
	/// <param name="v">double值</param>
	public static implicit operator TssSdtDouble(double v)
	{
		// Every conversion from double allocates a new object, so assigning a value never changes
		// another reference's slot.
		TssSdtDouble sdt = new TssSdtDouble();
		sdt.SetValue(v);
		return sdt;
	}
	

	/// <summary>
	/// 等号操作符重载
	/// </summary>
	/// <param name="a">操作符左侧变量</param>
	/// <param name="b">操作符右侧变量</param>
	/// <returns>比较后的结果</returns>
	public static bool operator ==(TssSdtDouble a, TssSdtDouble b)
	{
		// object.Equals is used for the null checks because comparing with == here would call this
		// operator again and recurse.
		if (object.Equals(a, (TssSdtDouble)null) && object.Equals(b, (TssSdtDouble)null))
		{
			return true;
		}
		if (object.Equals(a, (TssSdtDouble)null) || object.Equals(b, (TssSdtDouble)null))
		{
			return false;
		}
		// Plain double comparison: NaN never equals NaN, and 0.0 equals -0.0.
		return (a.GetValue() == b.GetValue());
	}

	/// <summary>
	/// 不等号操作符重载
	/// </summary>
	/// <param name="a">操作符左侧变量</param>
	/// <param name="b">操作符右侧变量</param>
	/// <returns>比较后的结果</returns>
	public static bool operator !=(TssSdtDouble a, TssSdtDouble b)
	{
		if (object.Equals(a, (TssSdtDouble)null) && object.Equals(b, (TssSdtDouble)null))
		{
			return false;
		}
		if (object.Equals(a, (TssSdtDouble)null) || object.Equals(b, (TssSdtDouble)null))
		{
			return true;
		}
		return !(a.GetValue() == b.GetValue());
	}
	

	/// <summary>
	/// ++重载
	/// </summary>
	/// <param name="v">操作符参数</param>
	/// <returns>操作后的结果</returns>
	public static TssSdtDouble operator ++(TssSdtDouble v)
	{
		TssSdtDouble sdt = new TssSdtDouble();
		// A null operand is treated as 0, so ++ yields 1 and -- yields -1.
		if (v == (TssSdtDouble)null)
		{
			sdt.SetValue(1);
			return sdt;
		}
		// The result is a new object; the operand's slot is left unchanged.
		double result = v.GetValue();
		++result;
		sdt.SetValue(result);
		return sdt;
	}

	/// <summary>
	/// --重载
	/// </summary>
	/// <param name="v">操作符参数</param>
	/// <returns>操作后的结果</returns>
	public static TssSdtDouble operator --(TssSdtDouble v)
	{
		TssSdtDouble sdt = new TssSdtDouble();
		if (v == (TssSdtDouble)null)
		{
			sdt.SetValue(-1);
			return sdt;
		}
		double result = v.GetValue();
		--result;
		sdt.SetValue(result);
		return sdt;
	}


	#endregion

}
