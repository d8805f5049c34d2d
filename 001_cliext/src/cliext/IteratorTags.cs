namespace cliext
{
	/// <summary>
	/// These tag classes carry no state; a type is marked by which tag it exposes, so the copy
	/// constructors also do nothing.
	/// </summary>
	internal class input_iterator_tag {	// marker for input iterators
		public input_iterator_tag(input_iterator_tag _Right)
			{	// construct by copying (do nothing)
			}

		public input_iterator_tag()
			{	// construct (do nothing)
			}
		}

	internal class output_iterator_tag {	// marker for output iterators
		public output_iterator_tag(output_iterator_tag _Right)
			{	// construct by copying (do nothing)
			}

		public output_iterator_tag()
			{	// construct (do nothing)
			}
		}

	/// <summary>
	/// Marks iterators that behave like integers rather than pointing at stored elements.
	/// </summary>
	internal class _Int_iterator_tag {	// base class for integer-like iterators
		public _Int_iterator_tag(_Int_iterator_tag _Right)
			{	// construct by copying (do nothing)
			}

		public _Int_iterator_tag()
			{	// construct (do nothing)
			}
		}

	/// <summary>
	/// The tag classes from here on have only a default constructor, so they cannot be copied from
	/// an existing tag the way the ones above can.
	/// </summary>
	internal class ForwardIteratorTag {
		public ForwardIteratorTag()
			{	// construct (do nothing)
			}
		}

	internal class BidirectionalIteratorTag {
		public BidirectionalIteratorTag()
			{	// construct (do nothing)
			}
		}

	internal class RandomAccessIteratorTag {
		public RandomAccessIteratorTag()
			{	// construct (do nothing)
			}
		}

	internal class ReverseIteratorTag {
		public ReverseIteratorTag()
			{	// construct (do nothing)
			}
		}

	internal class ConstIteratorTag {
		public ConstIteratorTag()
			{	// construct (do nothing)
			}
		}
	}
