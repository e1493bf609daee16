/*
 * Exception type that only hands its message to System.Exception.
 */
using System;
public class ManagerNotSupportedException:System.Exception
{
	public ManagerNotSupportedException(System.String Message):base(Message)
	{
	}
}
